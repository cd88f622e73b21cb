using UnityEngine;

public static class ConfigScript
{
    public static string DomainUrl => "https://api.coloring.example";
    public static string SocketUrl => "https://socket.coloring.example/socket.io/";

    public static string DatabaseFileFormatXML => $"database.xml";
    public static string DatabaseFileFormatDAT => $"database.dat";

    public static string AssetPath = $"{Application.persistentDataPath}/ColoringData";
}
