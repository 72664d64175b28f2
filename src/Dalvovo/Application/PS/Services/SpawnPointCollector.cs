/*
 * Works on the spawn points placed under this object. At injection it registers every child
 * SpawnPointDescriptor with the spawn point service, either at once or when the service signals
 * readiness. ExportSpawnPoints walks each child SpawnZoneDescriptor and records its spawn points
 * as PivotDescriptor entries. These entries are written as XML to a fresh file under the project's
 * data folder.
 */
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class SpawnPointCollector : MonoBehaviour
    {
        private ISpawnPointService _spawnPointService;

        [Inject]
        private void Resolve(ISpawnPointService spawnPointService)
        {
            _spawnPointService = spawnPointService;
            // Handles both orders: if the service finished before injection, waiting for
            // OnServiceReady would never register anything.
            if (_spawnPointService.IsServiceReady)
                RegisterPlayerSpawnPoints(_spawnPointService);
            else
                _spawnPointService.OnServiceReady += RegisterPlayerSpawnPoints;
        }

        private void RegisterPlayerSpawnPoints(IService service)
        {
            SpawnPointDescriptor[] spawnPoints = GetComponentsInChildren<SpawnPointDescriptor>();
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                // Every spawn point's GameObject must also carry a SpawnZoneDescriptor, since its
                // SpawnPointIndex is read from there; all points go into group 0.
                _spawnPointService.RegisterPlayerSpawnPoint(spawnPoints[i], 0, spawnPoints[i].GetComponent<SpawnZoneDescriptor>().SpawnPointIndex);
            }

        }

        public void ExportSpawnPoints()
        {
            var pivotsInfo = CollectPivots();
            var fileName = GenerateFileName();
            var directoryPath = EnsureDirectoryExists("configuration/vehicle/cameraPivot");
            var filePath = GenerateUniqueFilePath(directoryPath, fileName);

            SerializePivotsToFile(pivotsInfo, filePath);

        }
        private List<PivotDescriptor> CollectPivots()
        {
            List<PivotDescriptor> pivotsInfo = new List<PivotDescriptor>();

            // Recorrer cada SpawnZoneDescriptor
            foreach (var zone in GetComponentsInChildren<SpawnZoneDescriptor>())
            {
                // Recorrer cada SpawnPointDescriptor dentro de la zona
                foreach (var spawnPoint in zone.GetComponentsInChildren<SpawnPointDescriptor>())
                {
                    // Crear un nuevo PivotDescriptor y añadirlo a la lista
                    PivotDescriptor pivotInfo = new PivotDescriptor(
                        zone.SpawnPointIndex, // gradeIndex
                        spawnPoint.FOV, // Usamos el valor específico de spawnPoint
                        spawnPoint.gameObject.name, // Nombre del GameObject
                        spawnPoint.transform.localPosition, // Posición local
                        spawnPoint.transform.localRotation.eulerAngles // Rotación en ángulos de Euler
                    );
                    pivotsInfo.Add(pivotInfo);
                }
            }
            return pivotsInfo;
        }

        private string GenerateFileName()
        {
            // Uses the GameObject's name, so a collector named Hangar exports
            // Hangar_PivotInfo.xml.
            return $"{name}_PivotInfo.xml";
        }
        private string EnsureDirectoryExists(string relativePath)
        {
            // dataPath is the project's Assets folder in the editor; any missing directories on
            // the path are created.
            var directoryPath = Path.Combine(UnityEngine.Application.dataPath, relativePath);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            return directoryPath;
        }

        private string GenerateUniqueFilePath(string directoryPath, string fileName)
        {
            var filePath = Path.Combine(directoryPath, fileName);
            int counter = 0;

            while (File.Exists(filePath))
            {
                counter++;
                // Suffixes are always built from the original name, so they do not pile up: if
                // Hangar_PivotInfo.xml and Hangar_PivotInfo_1.xml exist, the result is
                // Hangar_PivotInfo_2.xml.
                var newFileName = Path.GetFileNameWithoutExtension(fileName) + $"_{counter}" + Path.GetExtension(fileName);
                filePath = Path.Combine(directoryPath, newFileName);
            }

            return filePath;
        }

        private void SerializePivotsToFile(List<PivotDescriptor> pivots, string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PivotsInfo));

            // The using block disposes the writer even if serialization throws, leaving a partial
            // file rather than an open handle.
            using (var writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, new PivotsInfo(pivots));
            }
        }


    }

}
