// Stand-in for SMKsocratesCOMDLL (the telematics back office client, a COM object). The back
// office is one JSON file, Application.dataPath + StorePath, holding the STUDENTS, EXERCISES,
// SESSIONS, SCENERIES, VEHICLES and SIMULATORS lists (items with the keys of the answers) and
// the last mission and session ids handed out. It is created empty when missing, and read on
// every message and written back when the message changed it.
#pragma warning disable CS8981 // the library names its class in lower case
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SMKsocratesCOMDLL
{
    public class socrates
    {
        public const string StorePath = "/configuration/telematics/Socrates.json";
        public const int Ok = 0, UnknownRequest = 1, NotFound = 2, SessionClosed = 3;

        private static readonly string[] _lists = { "STUDENTS", "EXERCISES", "SESSIONS", "SCENERIES", "VEHICLES", "SIMULATORS" };

        private class Refusal : Exception
        {
            public readonly int Code;
            public Refusal(int code, string message) : base(message) => Code = code;
        }

        /// <summary>
        /// Takes {"X_REQUEST":{fields}} and answers {"X_RESPONSE":{"RETURN_CODE","RETURN_MESSAGE",...}}.
        /// </summary>
        public string sendSocratesMessage(string message)
        {
            var request = (JProperty)JObject.Parse(message).First;
            var body = request.Value as JObject ?? new JObject();
            var answer = new JObject { ["RETURN_CODE"] = Ok, ["RETURN_MESSAGE"] = "OK" };
            var store = Load();
            var before = store.DeepClone();
            try
            {
                Answer(request.Name, body, store, answer);
                if (!JToken.DeepEquals(before, store))
                    File.WriteAllText(UnityEngine.Application.dataPath + StorePath, store.ToString());
            }
            catch (Refusal refusal)
            {
                answer = new JObject { ["RETURN_CODE"] = refusal.Code, ["RETURN_MESSAGE"] = refusal.Message };
            }

            var responseType = request.Name.EndsWith("_REQUEST") ? request.Name[..^"_REQUEST".Length] : request.Name;
            return new JObject { [responseType + "_RESPONSE"] = answer }.ToString(Formatting.None);
        }

        private static void Answer(string type, JObject body, JObject store, JObject answer)
        {
            switch (type)
            {
                case "GET_STUDENTS_REQUEST": case "GET_EXERCISES_REQUEST": case "GET_SESSIONS_REQUEST":
                case "GET_SCENERIES_REQUEST": case "GET_VEHICLES_REQUEST": case "GET_SIMULATORS_REQUEST":
                    // An item matches a search term found in its values, e.g. "ana gar" in "S1 Ana García".
                    var list = type["GET_".Length..^"_REQUEST".Length];
                    var term = (string)body["SEARCH_TERM"];
                    answer[list] = new JArray(store[list].Where(item => string.IsNullOrEmpty(term) ||
                        string.Join(" ", item.Values()).Contains(term, StringComparison.OrdinalIgnoreCase)));
                    break;

                case "MISSION_ID_REQUEST":
                    answer["MISSION_ID"] = store["LAST_MISSION_ID"] = (int)store["LAST_MISSION_ID"] + 1;
                    break;

                case "EXERCISE_INFO_REQUEST":
                    Find(store, "STUDENTS", "MEMBER_ID", body["STUDENT_ID"]);
                    // An exercise built from a configuration has no training-manager file.
                    answer["TM_FILE_PATH"] = body["EXERCISE_ID"] != null
                        ? Find(store, "EXERCISES", "EXERCISE_ID", body["EXERCISE_ID"])["FILE_PATH"] : "";
                    break;

                case "SESSION_BEGIN_REQUEST":
                    var student = Find(store, "STUDENTS", "MEMBER_ID", body["STUDENT_ID"]);
                    var exercise = body["EXERCISE_ID"] != null ? Find(store, "EXERCISES", "EXERCISE_ID", body["EXERCISE_ID"]) : null;
                    var sessionId = ((int)store["LAST_SESSION_ID"] + 1).ToString();
                    store["LAST_SESSION_ID"] = int.Parse(sessionId);
                    ((JArray)store["SESSIONS"]).Add(new JObject
                    {
                        ["SESSION_ID"] = sessionId,
                        ["MISSION_ID"] = body["MISSION_ID"],
                        ["DATE"] = DateTime.Now.ToString("yyyy-MM-dd"),
                        ["BEGIN_TIME"] = DateTime.Now.ToString("HH:mm:ss"),
                        ["END_TIME"] = "",
                        ["STUDENT_ID"] = student["MEMBER_ID"],
                        ["STUDENT_NAME"] = $"{student["NAME"]} {student["LAST_NAME"]}",
                        ["EXERCISE_ID"] = exercise?["EXERCISE_ID"] ?? "",
                        ["EXERCISE_NAME"] = exercise?["NAME"] ?? body["EXERCISE_CONFIG"]?["SCENARIO"] ?? "",
                        ["SERIAL_NUMBER_SIM"] = body["SERIAL_NUMBER"],
                    });
                    answer["SESSION_ID"] = sessionId;
                    break;

                case "SESSION_END_REQUEST":
                    var session = Find(store, "SESSIONS", "SESSION_ID", body["SESSION_ID"]);
                    if ((string)session["STUDENT_ID"] != (string)body["STUDENT_ID"] || (string)session["MISSION_ID"] != (string)body["MISSION_ID"])
                        throw new Refusal(NotFound, $"Session {body["SESSION_ID"]} is not of student {body["STUDENT_ID"]} in mission {body["MISSION_ID"]}");
                    if (!string.IsNullOrEmpty((string)session["END_TIME"]))
                        throw new Refusal(SessionClosed, $"Session {body["SESSION_ID"]} is already closed");
                    session["BEGIN_TIME"] = body["BEGIN_TIME"];
                    session["END_TIME"] = body["END_TIME"];
                    break;

                default:
                    throw new Refusal(UnknownRequest, $"Unknown request {type}");
            }
        }

        private static JToken Find(JObject store, string list, string key, JToken id)
            => store[list].FirstOrDefault(item => (string)item[key] == (string)id)
               ?? throw new Refusal(NotFound, $"No {list.ToLowerInvariant()} entry with {key} {id}");

        private static JObject Load()
        {
            var path = UnityEngine.Application.dataPath + StorePath;
            var store = JObject.Parse(File.Exists(path) ? File.ReadAllText(path) : "{}");
            foreach (var list in _lists)
                store[list] ??= new JArray();
            store["LAST_MISSION_ID"] ??= 0;
            store["LAST_SESSION_ID"] ??= 0;
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, store.ToString());
            }
            return store;
        }
    }
}
