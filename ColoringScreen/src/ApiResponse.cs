/// <summary>
/// Pairs a numeric status code with the response body kept as text.
/// </summary>
public class ApiResponse
{
    public int StatusCode;
    public string Html;
}
