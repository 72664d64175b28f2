namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// One station's connection in the session: the spawn point its objects are placed at, and
    /// whether (SyncTransform 1) they follow that point.
    /// </summary>
    public class NetworkConnection
    {
        public int NetworkConnectionId { get; set; }
        public int SyncTransform { get; set; }
        public int SpawnPointId { get; set; }
    }
}
