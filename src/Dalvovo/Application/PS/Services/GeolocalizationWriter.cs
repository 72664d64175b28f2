/*
 * Publishes the geolocalization component's formatted last update time, latitude, longitude and
 * altitude to the Vehicle channel on each fixed step, reading them fresh every time; Initialize
 * and Dispose are empty, so it keeps no state of its own.
 */
namespace Dalvovo.Application.PS.Services
{
    public class GeolocalizationWriter : ComponentWriter<IGeolocalization, GeolocalizationWriter>, IDatabusComponentWriter
    {
        public void Initialize()
        {
            
        }

        public void FixedUpdate()
        {
            Write(DatabusChannel.Vehicle, DataBusKey.GeolocalizationDataTime, _component.FormattedLastUpdateTime);
            Write(DatabusChannel.Vehicle, DataBusKey.Latitude, _component.Latitude);
            Write(DatabusChannel.Vehicle, DataBusKey.Longitude, _component.Longitude);
            Write(DatabusChannel.Vehicle, DataBusKey.Altitude, _component.Altitude);
        }

        public void Dispose()
        {
            
        }
    }
}
