using UnityEngine;

public static class ConfigScript
{
    // COLORING_SERVER_URL points both at another backend, such as the stand-in on this machine.
    static string ServerUrl => System.Environment.GetEnvironmentVariable("COLORING_SERVER_URL");
    public static string DomainUrl => ServerUrl ?? "https://api.coloring.example";
    public static string SocketUrl => ServerUrl != null ? ServerUrl + "/socket.io/" : "https://socket.coloring.example/socket.io/";

    public static string DatabaseFileFormatXML => "database.xml";
    public static string DatabaseFileFormatDAT => "database.dat";

    public static string AssetPath = $"{Application.persistentDataPath}/ColoringData";
}
