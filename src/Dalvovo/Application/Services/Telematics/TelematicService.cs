/*
 * Front for telematic calls: Initialize picks which pair of interop objects to build, and every
 * query afterwards is forwarded straight to them. It reads TelematicInfo.json under the Unity data
 * path; when its Debug flag is set, editor interop classes receive that data, otherwise, or when
 * reading fails, the regular classes are built. The cerberus object must initialize successfully
 * before socrates is initialized with cerberus's SimInfo, and a failure there reports the service
 * as failed. Resolve must run before Initialize, and the getters expect Initialize to have built
 * both objects.
 */
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Core;
using VContainer;
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft.Json;
using System.IO;

namespace Dalvovo.Application.Services.Telematics
{
    public class TelematicService : BaseService, ITelematicService
    {
        private IErrorManager _errorManager;
        private IApplicationManager _applicationManager;

        /// <summary>
        /// Source of the SimInfo behind the HWID, serial and customer serial getters, and of the
        /// SimInfo handed to _socrates.
        /// </summary>
        private InteropCerberus _cerberus;
        /// <summary>
        /// Handles every listing, mission, exercise-info and session call.
        /// </summary>
        private InteropSocrates _socrates;
        private TelematicInfo _telematicInfo;
        /// <summary>
        /// Appended to Application.dataPath, so it must begin with a slash.
        /// </summary>
        private const string _PATH = "/configuration/application/TelematicInfo.json";

        #region Public Methods

        [Inject]
        public void Resolve(
            IErrorManager errorManager,
            IApplicationManager applicationManager
        )
        {
            _errorManager = errorManager;
            _applicationManager = applicationManager;
        }
        public override void Initialize()
        {
            #region Telematic DEBUG file
            try
            {
                var path = UnityEngine.Application.dataPath + _PATH;

                var rawJson = File.ReadAllText(path);
                // A file holding only "null" deserializes to null, so reading Debug throws and the
                // catch below builds the regular interop.
                _telematicInfo = JsonConvert.DeserializeObject<TelematicInfo>(rawJson);
                                
                if (_telematicInfo.Debug)
                {
                    _cerberus = new EditorInteropCerberus(_errorManager, _applicationManager.Info, _telematicInfo);
                    _socrates = new EditorInteropSocrates(_errorManager, _applicationManager.Info, _telematicInfo);
                }
                else
                {
                    _cerberus = new InteropCerberus(_errorManager, _applicationManager.Info);
                    _socrates = new InteropSocrates(_errorManager, _applicationManager.Info);
                }
            }
            catch (Exception ex)
            {
                // A missing file, unreadable JSON or null result all end here, building the
                // regular interop without the debug data.
                Debug.LogError($"[{this}] There was an error loading the configuration file: {ex.Message}");
                _cerberus = new InteropCerberus(_errorManager, _applicationManager.Info);
                _socrates = new InteropSocrates(_errorManager, _applicationManager.Info);
            }
            #endregion


            var cerberusInitialize = _cerberus.Initialize();
            // On failure socrates is never initialized and readiness is never reported, though
            // both objects stay assigned.
            if (!cerberusInitialize)
            {
                RaiseServiceFailed((int)ErrorType.TelematicError, 0, "Cerberus initialization failed", $"[{this}]");
                return;
            }
            
            // Receives the SimInfo that cerberus exposes after its successful Initialize.
            _socrates.Initialize(_cerberus.SimInfo);


            RaiseServiceReady(this);
        }

        public string GetHwdID()
        {
            return _cerberus.SimInfo.HWID;
        }

        public string GetSerialNumber()
        {
            return _cerberus.SimInfo.SerialNumber;
        }

        public string GetCustomerSN()
        {
            return _cerberus.SimInfo.CustomerSn;
        }

        public List<Student> GetStudents(string searchTerm = "")
        {
            return _socrates.GetStudents(searchTerm);
        }

        public List<Exercise> GetExercises(string searchTerm = "")
        {
            return _socrates.GetExercises(searchTerm);
        }

        public List<Session> GetSessions()
        {
            return _socrates.GetSessions();
        }

        public List<Scenery> GetSceneries()
        {
            return _socrates.GetSceneries();
        }

        public List<Vehicle> GetVehicles()
        {
            return _socrates.GetVehicles();
        }

        public List<Simulator> GetSimulators()
        {
            return _socrates.GetSimulators();
        }

        public int GetMissionID()
        {
            return _socrates.GetMissionId();
        }

        public string ExercisePath(string studentId, string missionId, string exerciseId)
        {
            // Asks for exercise info by exercise id with no config, and returns only the file path
            // of the response.
            return _socrates.ExerciseInfo(studentId, missionId, exerciseId, null).FilePath;
        }

        public void ExerciseInfo(string studentId, string missionId, ExerciseConfig exerciseConfig)
        {
            // Asks by config instead of exercise id; the response is discarded.
            _socrates.ExerciseInfo(studentId, missionId, null, exerciseConfig);
        }

        public string SessionBegin(string studentId, string missionId, string exerciseId = null, ExerciseConfig exerciseConfig = null)
        {
            // Exercise id and config are forwarded as given, null when omitted.
            return _socrates.SessionBegin(studentId, missionId, exerciseId, exerciseConfig);
        }

        public void SessionEnd(string studentId, string missionId, string sessionId, string beginTime, string endTime)
        {
            _socrates.SessionEnd(studentId, missionId, sessionId, beginTime, endTime);
        }

        public override void Shutdown()
        {
            // Shuts cerberus down first, then socrates.
            _cerberus.Shutdown();
            _socrates.Shutdown();
        }

        #endregion

    }

}
