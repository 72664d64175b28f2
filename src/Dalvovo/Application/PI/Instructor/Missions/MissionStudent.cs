/*
 * A plain record of one mission participant: its simulator serial, display name, vehicle, spawn
 * point, and whether it hosts the session. The other students join that host's session.
 */
namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class MissionStudent
    {
        public bool IsHost { get; private set; }
        public string Simulator { get; private set; }
        public string Name { get; private set; }
        public string Vehicle { get; private set; }
        public int SpawnPoint { get; private set; }

        public MissionStudent(bool isHost, string simulator, string name, string vehicle, int spawnPoint)
        {
            IsHost = isHost;
            Simulator = simulator;
            Name = name;
            Vehicle = vehicle;
            SpawnPoint = spawnPoint;
        }
    }
}
