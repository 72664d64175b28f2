/*
 * Camera state record used both by the JSON layer and as a copy of discovery replies. Built from a
 * CameraResponse plus a shared id-to-CameraConfiguration map, it copies the response values into
 * lowercase public properties through Update and looks up the label by id. Newtonsoft serializes
 * the public properties by default. The internal timestamp and the private map therefore stay out
 * of the JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Unity.Netcode;

namespace Dalvovo.Application.PS.Managers
{
    public class CameraData
    {
        /// <summary>
        /// Copied from CameraResponse.LastTimeStamp, which CameraDiscovery sets to the local
        /// arrival time in whole seconds.
        /// </summary>
        internal int LastTimeStamp;
        /// <summary>
        /// Holds the caller's map by reference, so later edits to that map change the labels that
        /// later Update calls find.
        /// </summary>
        private Dictionary<int, CameraConfiguration> _cameraConfigurationsDictionary;
        public int id { get; set; }
        public string label { get; set; }
        public bool polaritySupported { get; set; }
        public bool zoomSupported { get; set; }
        public bool gainSupported { get; set; }
        public bool offsetSupported { get; set; }
        public float offset { get; set; }
        public float gain { get; set; }
        public float offsetStep { get; set; }
        public float gainStep { get; set; }
        public double horizontalFov { get; set; }
        public double verticalFov { get; set; }
        public float zoom { get; set; }
        public float zoomStep { get; set; }
        public double installationPositionX { get; set; }
        public double installationPositionY { get; set; }
        public double installationPositionZ { get; set; }
        public double azimuth { get; set; }
        public double elevation { get; set; }
        public double crossElevation { get; set; }
        public int polarity { get; set; }
        public bool thermal { get; set; }
        public int thermalMonochrome { get; set; }

        /// <summary>
        /// Leaves the configuration map null; Update relies on the map supplied by the other
        /// constructor.
        /// </summary>
        public CameraData() { }
        
        /// <summary>
        /// The map is stored before Update because Update reads it to find the label.
        /// </summary>
        public CameraData(CameraResponse cameraResponse, 
            Dictionary<int, CameraConfiguration> cameraConfigurationsDictionary)
        {
            _cameraConfigurationsDictionary = cameraConfigurationsDictionary;
            Update(cameraResponse);
        }
        
        /// <summary>
        /// These helpers check the exact boxed runtime type: IsFloat(1.0) is false because 1.0 is a
        /// double, and IsInt(5L) is false for a long.
        /// </summary>
        public bool IsInt(object value)
        {
            return value is int;
        }
        
        public bool IsFloat(object value)
        {
            return value is float;
        }
        
        public bool IsString(object value)
        {
            return value is string;
        }
        
        /// <summary>
        /// A string also passes this check, since string implements IEnumerable.
        /// </summary>
        public bool IsIEnumerable(object value)
        {
            return value is System.Collections.IEnumerable;
        }
        
        /// <summary>
        /// Refreshes this instance in place from a response. The label changes only when the id is
        /// in the map; otherwise the previous label stays (null at first) and a warning is logged.
        /// </summary>
        internal void Update(CameraResponse cameraResponse)
        {
            LastTimeStamp = cameraResponse.LastTimeStamp;
            id = cameraResponse.Id;

            if (_cameraConfigurationsDictionary.TryGetValue(id, out CameraConfiguration cameraConfiguration))
            {
                label = cameraConfiguration.Label;
            }
            else
            {
                UnityEngine.Debug.LogWarning($"No existe configuración de cámara para la id {id}");
            }   
                
            polaritySupported = cameraResponse.PolaritySupported;
            zoomSupported = cameraResponse.ZoomSupported;
            gainSupported = cameraResponse.GainSupported;
            offsetSupported = cameraResponse.OffsetSupported;
            offset = cameraResponse.Offset;
            gain = cameraResponse.Gain;
            offsetStep = cameraResponse.OffsetStep;
            gainStep = cameraResponse.GainStep;
            horizontalFov = cameraResponse.HorizontalFov;
            verticalFov = cameraResponse.VerticalFov;
            zoom = cameraResponse.Zoom;
            zoomStep = cameraResponse.ZoomStep;
            // The response's float positions widen to double here, and PositionX, PositionY and
            // PositionZ map to the installationPosition properties.
            installationPositionX = cameraResponse.PositionX;
            installationPositionY = cameraResponse.PositionY;
            installationPositionZ = cameraResponse.PositionZ;
            azimuth = cameraResponse.Azimuth;
            elevation = cameraResponse.Elevation;
            crossElevation = cameraResponse.CrossElevation;
            polarity = cameraResponse.Polarity;
            thermal = cameraResponse.Thermal;
            thermalMonochrome = cameraResponse.ThermalMonochrome;
        }
    }
}
