using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SMKsocratesCOMDLL;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Errors;
using UnityEngine;

namespace Dalvovo.Application.Services.Telematics
{
    /// <summary>
    /// Interoperability component built on top of SMKsocratesCOMDLL.
    /// </summary>
    public class InteropSocrates : TelematicInterop
    {
        // SMKsocratesCOMDLL object that implements the socrates services
        private socrates _socrates = null;

        // Information about the SIM
        private CheckSimResponse _simInfo;

        public InteropSocrates(IErrorManager errorManager, ApplicationInfo applicationInfo) 
            : base(errorManager, applicationInfo)
        {
        }

        /// <summary>
        /// Initializes the socrates services.
        /// </summary>
        public virtual void Initialize(CheckSimResponse cerberusSimInfo)
        {
            _socrates = new socrates();
            // This must run before any request. Every request goes through _socrates, and GetBody
            // reads SerialNumber and HWID from _simInfo.
            _simInfo = cerberusSimInfo;
        }

        /// <summary>
        /// SEARCH_TERM is always sent, even when no term is given.
        /// </summary>
        public virtual List<Student> GetStudents(string searchTerm = "")
        {
            var requestType = "GET_STUDENTS_REQUEST";
            return GetList<GetStudentsResponseWrapper, Student>(
                requestType,
                wrapper => wrapper.Response.STUDENTS,
                wrapper => (wrapper.Response.RETURN_CODE == 0, wrapper.Response.RETURN_MESSAGE),
                new Dictionary<string, string> { { "SEARCH_TERM", searchTerm } });
        }

        public virtual List<Exercise> GetExercises(string searchTerm = "")
        {
            var requestType = "GET_EXERCISES_REQUEST";
            return GetList<GetExercisesResponseWrapper, Exercise>(
                requestType,
                wrapper => wrapper.Response.EXERCISES,
                wrapper => (wrapper.Response.RETURN_CODE == 0, wrapper.Response.RETURN_MESSAGE),
                new Dictionary<string, string> { { "SEARCH_TERM", searchTerm } });
        }

        /// <summary>
        /// No extra fields are sent; the body carries only the common identity fields.
        /// </summary>
        public virtual List<Session> GetSessions()
        {
            return GetList<GetSessionsResponseWrapper, Session>(
                "GET_SESSIONS_REQUEST",
                wrapper => wrapper.Response.SESSIONS,
                wrapper => (wrapper.Response.RETURN_CODE == 0, wrapper.Response.RETURN_MESSAGE));
        }

        public virtual List<Scenery> GetSceneries()
        {
            return GetList<GetSceneriesResponseWrapper, Scenery>(
                "GET_SCENERIES_REQUEST",
                wrapper => wrapper.Response.SCENERIES,
                wrapper => (wrapper.Response.RETURN_CODE == 0, wrapper.Response.RETURN_MESSAGE));
        }
        
        public virtual List<Vehicle> GetVehicles()
        {
            return GetList<GetVehiclesResponseWrapper, Vehicle>(
                "GET_VEHICLES_REQUEST",
                wrapper => wrapper.Response.VEHICLES,
                wrapper => (wrapper.Response.RETURN_CODE == 0, wrapper.Response.RETURN_MESSAGE));
        }
        
        public virtual List<Simulator> GetSimulators()
        {
            return GetList<GetSimulatorsResponseWrapper, Simulator>(
                "GET_SIMULATORS_REQUEST",
                wrapper => wrapper.Response.SIMULATORS,
                wrapper => (wrapper.Response.RETURN_CODE == 0, wrapper.Response.RETURN_MESSAGE));
        }

        /// <summary>
        /// PRODUCT_MODEL is added next to the body's PRODUCT_TYPE. PROFILE_MODE overwrites the
        /// body's key with the same value.
        /// </summary>
        public virtual int GetMissionId()
        {
            var requestType = "MISSION_ID_REQUEST";
            var extraFields = new Dictionary<string, string>()
            {
                { "PRODUCT_MODEL", _applicationInfo.ProductID },
                { "PROFILE_MODE", _applicationInfo.ProfileMode }
            };

            var requestJson = BuildJsonRequest(requestType, extraFields);
            var responseJson = _socrates.sendSocratesMessage(requestJson);
            var response = ParseJsonRequest<MissionIDResponseWrapper>(responseJson);

            // A non-zero return code throws. The id comes back as int, while the exercise and
            // session requests take missionId as a string.
            if (response.Response.ReturnCode != 0) 
                throw new Exception($"[{this}] Request '{requestType}' failed: {response.Response.ReturnMessage}");

            return response.Response.MissionId;
        }
            
        /// <summary>
        /// A non-zero return code throws, so a returned response always has return code 0.
        /// </summary>
        public virtual ExerciseInfoResponse ExerciseInfo(string studentId, string missionId, string exerciseId = null, ExerciseConfig config = null)
        {
            var requestType = "EXERCISE_INFO_REQUEST";
            var requestJson = BuildExerciseRequest(requestType, studentId, missionId, exerciseId, config);
            var response = SendRequest<ExerciseInfoResponseWrapper>(requestType, requestJson);

            if (response.Response.ReturnCode != 0)
                throw new Exception($"[{this}] Request '{requestType}' failed: {response.Response.ReturnMessage}");

            return response.Response;
        }

        /// <summary>
        /// SessionEnd takes a session id as SESSION_ID, next to the same STUDENT_ID and MISSION_ID
        /// fields.
        /// </summary>
        public virtual string SessionBegin(string studentId, string missionId, string exerciseId = null, ExerciseConfig config = null)
        {
            var requestType = "SESSION_BEGIN_REQUEST";
            var requestJson = BuildExerciseRequest(requestType, studentId, missionId, exerciseId, config);
            var response = SendRequest<SessionBeginResponseWrapper>(requestType, requestJson);

            if (response.Response.ReturnCode != 0)
                throw new Exception($"[{this}] Request '{requestType}' failed: {response.Response.ReturnMessage}");

            return response.Response.SessionId;
        }

        /// <summary>
        /// beginTime and endTime are sent unchanged as strings. No format is checked here.
        /// </summary>
        public virtual void SessionEnd(string studentId, string missionId, string sessionId, string beginTime, string endTime)
        {
            var extraFields = new Dictionary<string, string>()
            {
                { "STUDENT_ID", studentId },
                { "MISSION_ID", missionId },
                { "SESSION_ID", sessionId },
                { "BEGIN_TIME", beginTime },
                { "END_TIME", endTime }
            };

            var requestType = "SESSION_END_REQUEST";
            var requestJson = BuildJsonRequest(requestType, extraFields);
            var response = SendRequest<SessionEndResponseWrapper>(requestType, requestJson);

            if (response.Response.ReturnCode != 0)
                throw new Exception($"[{this}] Request '{requestType}' failed: {response.Response.ReturnMessage}");
        }

        /// <summary>
        /// Retrieves a list of items from the specified request type and processes the response.
        /// </summary>
        /// <typeparam name="TWrapper">
        /// The type of the response wrapper object. This should match the structure of the response received from the server.
        /// </typeparam>
        /// <typeparam name="TItem">
        /// The type of the items within the list returned by the extractItems function.
        /// </typeparam>
        /// <param name="requestType">The type of request to be sent, used to build the request and process the response.</param>
        /// <param name="extractItems">A function that extracts the list of items from a wrapper object.</param>
        /// <param name="validateResponse">
        /// A function that validates the wrapper object and returns a tuple containing a boolean indicating success and a message.
        /// </param>
        /// <param name="additionalFields">
        /// Optional parameter. A dictionary of additional fields to be added to the request.
        /// Keys are field names, and values are field values. Defaults to null.
        /// </param>
        /// <returns>
        /// A list of items retrieved and parsed from the response. Returns an empty list if no items are found.
        /// </returns>
        private List<TItem> GetList<TWrapper, TItem>(
            string requestType,
            Func<TWrapper, List<TItem>> extractItems,
            Func<TWrapper, (bool, string)> validateResponse,
            Dictionary<string, string> additionalFields = null)
        {
            // Parsing runs before validation. A null parse result throws "Empty response" before
            // validateResponse sees the wrapper.
            var requestJson = BuildJsonRequest(requestType, additionalFields);
            var responseJson = _socrates.sendSocratesMessage(requestJson);
            var wrapper = ParseJsonRequest<TWrapper>(responseJson);

            var (isSuccess, returnMessage) = validateResponse(wrapper);

            if (!isSuccess)
                throw new Exception($"[{this}] Request '{requestType}' failed: {returnMessage}");

            // A successful response without a list yields an empty list, never null.
            return extractItems(wrapper) ?? new List<TItem>();
        }

        /// <summary>
        /// Builds an exercise-specific request string.
        /// </summary>
        private string BuildExerciseRequest(
            string requestType, 
            string studentId, 
            string missionId, 
            string exerciseId = null, 
            ExerciseConfig config = null)
        {
            // exerciseId is checked first, so it wins when both are given and config is then
            // ignored. An empty exerciseId counts as absent and falls through to config. If
            // neither is given, ArgumentException is thrown.
            if (!string.IsNullOrEmpty(exerciseId))
            {
                var fields = new Dictionary<string, string>
                {
                    { "STUDENT_ID", studentId },
                    { "MISSION_ID", missionId },
                    { "EXERCISE_ID", exerciseId }
                };
                
                return BuildJsonRequest(requestType, fields);
            }
            else if (config != null)
            {
                // Values are kept as object so each config value keeps its own JSON type.
                // BuildJsonRequest accepts only strings, which is why this path builds the wrapper
                // itself.
                var configObject = new Dictionary<string, object>()
                {
                    { "SESSION_TIME", config.SessionTime },
                    { "SCENARIO", config.Scenario },
                    { "SPAWN_POINT", config.SpawnPoint },
                    { "DAYTIME", config.Daytime },
                    { "WEATHER_TYPE", config.WeatherType },
                    { "WEATHER_INTENSITY", config.WeatherIntensity },
                    { "TRAFFIC_INTENSITY", config.TrafficIntensity },
                    { "VEHICLE_TYPE", config.VehicleType }
                };

                var requestBody = GetBody();
                requestBody["STUDENT_ID"] = studentId;
                requestBody["MISSION_ID"] = missionId;
                // The config nests as an object, e.g.
                // {"SESSION_BEGIN_REQUEST":{"SERIAL_NUMBER":...,"STUDENT_ID":...,"MISSION_ID":...,"EXERCISE_CONFIG":{"SESSION_TIME":...}}}.
                requestBody["EXERCISE_CONFIG"] = configObject;
    
                var wrapper = new Dictionary<string, object>
                {
                    { requestType, requestBody }
                };

                return JsonConvert.SerializeObject(wrapper);
            }

            throw new ArgumentException($"[{this}] Either exerciseId or config must be provided for {requestType}");
        }

        /// <summary>
        /// Builds a generic JSON-formatted request string.
        /// </summary>
        private string BuildJsonRequest(string requestType, Dictionary<string, string> extraFields = null)
        {
            // Extra fields are written with the indexer after the common body is built. A key that
            // matches a common field replaces its value instead of throwing as Add would.
            var body = GetBody();

            // Add any extra fields
            if (extraFields != null)
                foreach (var kvp in extraFields)
                    body[kvp.Key] = kvp.Value;
            
            // The request type is the single top-level key, e.g.
            // {"GET_SESSIONS_REQUEST":{"SERIAL_NUMBER":...,"HWID":...,"PRODUCT_TYPE":...,"PROFILE_MODE":...,"SW_VERSION":...}}.
            var wrapper = new Dictionary<string, object>
            {
                { requestType, body }
            };

            return JsonConvert.SerializeObject(wrapper);
        }

        /// <summary>
        /// Gets the common request body.
        /// </summary>
        private Dictionary<string, object> GetBody()
        {
            var version = UnityEngine.Application.version;

            // The ProductID goes out here as PRODUCT_TYPE, while MISSION_ID_REQUEST and the
            // Cerberus request send it as PRODUCT_MODEL.
            return new Dictionary<string, object>
            {
                { "SERIAL_NUMBER", _simInfo.SerialNumber },
                { "HWID", _simInfo.HWID },
                { "PRODUCT_TYPE", _applicationInfo.ProductID },
                { "PROFILE_MODE", _applicationInfo.ProfileMode },
                { "SW_VERSION", version }
            };
        }

        /// <summary>
        /// Handles request and response sending.
        /// </summary>
        private T SendRequest<T>(string requestType, string requestJson)
        {
            var responseJson = _socrates.sendSocratesMessage(requestJson);
            return ParseJsonRequest<T>(responseJson);
        }

        /// <summary>
        /// Handles parsing a request and returns a specified object type.
        /// </summary>
        private T ParseJsonRequest<T>(string response)
        {
            // Only a null deserialization result is rejected here. Return codes are checked by
            // each caller.
            var parsedResponse = JsonConvert.DeserializeObject<T>(response);
            if (parsedResponse == null)
                throw new Exception($"[{this}] Empty response");

            return parsedResponse;
        }

        /// <summary>
        /// Shuts down the interoperability.
        /// </summary>
        public override void Shutdown()
        {
            // Any later request needs Initialize to run again first.
            _socrates = null;
        }
    }
}
