/*
 * Answers every telematics query from the injected TelematicInfo and logs each call instead of
 * contacting a backend. List getters return the configured lists and log them serialized with
 * JsonUtility. Search terms and call arguments are ignored, mission IDs are random, and session
 * calls produce no real session.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Errors;
using UnityEngine;

namespace Dalvovo.Application.Services.Telematics
{
    public class EditorInteropSocrates : InteropSocrates
    {
        private TelematicInfo _telematicInfo;
        public EditorInteropSocrates(IErrorManager errorManager, ApplicationInfo applicationInfo, TelematicInfo telematicInfo) : base(errorManager, applicationInfo)
        {
            _telematicInfo = telematicInfo;
            Debug.Log($"[{this}] Constructor (mock)");
        }

        /// <summary>
        /// searchTerm is not applied, so the full configured list comes back for any term.
        /// </summary>
        public override List<Exercise> GetExercises(string searchTerm = "")
        {
            Debug.Log($"[{this}] GetExercises (mock): {JsonUtility.ToJson(_telematicInfo.Exercises)}");
            return _telematicInfo.Exercises;
        }

        public override List<Session> GetSessions()
        {
            Debug.Log($"[{this}] GetSessions (mock): {JsonUtility.ToJson(_telematicInfo.Sessions)}");
            return _telematicInfo.Sessions;
        }

        public override List<Student> GetStudents(string searchTerm = "")
        {
            Debug.Log($"[{this}] GetStudents (mock): {JsonUtility.ToJson(_telematicInfo.Students)}");
            return _telematicInfo.Students;
        }

        public override List<Simulator> GetSimulators()
        {
            Debug.Log($"[{this}] GetSimulators (mock): {JsonUtility.ToJson(_telematicInfo.Simulators)}");
            return _telematicInfo.Simulators;
        }

        public override int GetMissionId()
        {
            // With int bounds the maximum is exclusive, so IDs fall between 1 and 499, and two
            // calls can return the same ID.
            int missionId = UnityEngine.Random.Range(1, 500);
            Debug.Log($"[{this}] GetMission (mock): {missionId}");
            return missionId;
        }

        public override List<Vehicle> GetVehicles()
        {
            Debug.Log($"[{this}] GetVehicles (mock): {JsonUtility.ToJson(_telematicInfo.Vehicles)}");
            return _telematicInfo.Vehicles;
        }

        public override List<Scenery> GetSceneries()
        {
            Debug.Log($"[{this}] GetSceneries (mock): {JsonUtility.ToJson(_telematicInfo.Sceneries)}");
            return _telematicInfo.Sceneries;
            
        }

        public override ExerciseInfoResponse ExerciseInfo(string studentId, string missionId, string exerciseId = null, ExerciseConfig config = null)
        {
            Debug.Log($"[{this}] ExerciseInfo (mock)");
            // Always reports success with return code 0 and an empty file path, whatever the
            // student, mission or config.
            return new ExerciseInfoResponse()
            {
                FilePath = "",
                ReturnCode = 0,
                ReturnMessage = "Mock",
            };
        }

        public override string SessionBegin(string studentId, string missionId, string exerciseId = null, ExerciseConfig config = null)
        {
            Debug.Log($"[{this}] SessionBegin (mock)");
            // Callers always get an empty session ID. SessionEnd accepts any ID and only logs.
            var sessionId = "";
            return sessionId;
        }

        public override void SessionEnd(string studentId, string missionId, string sessionId, string beginTime, string endTime)
        {
            Debug.Log($"[{this}] SessionEnd (mock)");
            
        }

        public override void Shutdown()
        {

        }
    }
}
