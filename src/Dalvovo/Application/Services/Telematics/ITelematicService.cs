/*
 * Contract for a global service that reports device identifiers and lists students, exercises,
 * sessions, sceneries, vehicles and simulators. Identifiers pass as strings, except the int
 * mission id.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Dalvovo.Application.Services.Telematics
{
	public interface ITelematicService : IGlobalService
	{
		string GetHwdID(); 
		string GetSerialNumber();
		string GetCustomerSN();
		
		public int GetMissionID();
		
		public List<Student> GetStudents(string searchTerm = "");
		public List<Exercise> GetExercises(string searchTerm = "");
		public List<Session> GetSessions();
		public List<Scenery> GetSceneries();
		public List<Vehicle> GetVehicles();
		public List<Simulator> GetSimulators();
		
		public string ExercisePath(string studentId, string missionId, string exerciseId);
		public void ExerciseInfo(string studentId, string missionId, ExerciseConfig exerciseConfig);
		/// <summary>
		/// The exercise id and ExerciseConfig are optional and default to null; the session id
		/// comes back as a string.
		/// </summary>
		public string SessionBegin(string studentId, string missionId, string exerciseId = null, ExerciseConfig exerciseConfig = null);
		/// <summary>
		/// Begin and end times are strings rather than DateTime values, so caller and
		/// implementation must agree on their format.
		/// </summary>
		public void SessionEnd(string studentId, string missionId, string sessionId, string beginTime, string endTime);
	}
}
