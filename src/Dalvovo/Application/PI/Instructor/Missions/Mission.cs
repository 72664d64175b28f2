/*
 * Holds one mission's settings and its list of students, and tracks whether its simulation has
 * started. The constructor copies the scenery, weather, time-of-day, duration and exercise fields
 * from a SessionInfo. MissionsModel later reads them back to build a SessionInfo for each student.
 * UtcStartTime stays null until the first InitSimulation call, which returns the non-host students
 * that still need to join. Most lookups match a student by its Simulator string, which holds the
 * simulator serial number. ContainsStudent(Student) is the exception and matches by full name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.Services.Telematics;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class Mission
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public List<MissionStudent> Students { get; private set; }
        public MissionMode Mode { get; private set; }
        public string Scenery { get; private set; }
        public string WeatherType { get; private set; }
        public string WeatherIntensity { get; private set; }
        public string DayTime { get; private set; }
        public string DurationType { get; private set; }
        public string Duration { get; private set; }
        public string SimExerciseElements { get; private set; }
        public ushort SessionPort { get; private set; }
        public string SessionIp { get; private set; }
        /// <summary>
        /// Null means the host has not yet reported a start. The model uses this as the "started"
        /// flag, both to decide whether a new student can join at once and to fill
        /// SessionInfo.connectionTime.
        /// </summary>
        public DateTime? UtcStartTime { get; private set; } = null;

        public Mission(int id, string name, MissionStudent[] students, MissionMode mode, SessionInfo sessionInfo, ushort sessionPort)
        {
            Id = id;
            Name = name;
            // ToList copies the array into a new list. Later AddStudent and RemoveStudent calls
            // therefore never change the caller's array. A null array throws here.
            Students = students.ToList();
            Mode = mode;
            Scenery = sessionInfo.scenery;
            WeatherType = sessionInfo.weatherType;
            WeatherIntensity = sessionInfo.weatherIntensity;
            DayTime = sessionInfo.dayTime;
            DurationType = sessionInfo.durationType;
            Duration = sessionInfo.duration;
            SimExerciseElements = sessionInfo.exerciseElements;
            SessionPort = sessionPort;
        }

        /// <summary>
        /// Only the first call records the start time and returns the students to join. Every later
        /// call returns an empty list, so a repeated start report does not join the clients twice.
        /// The log line runs before the check, so it also appears for ignored calls.
        /// </summary>
        public List<MissionStudent> InitSimulation(DateTime utcStartTime)
        {
            Debug.Log($"Starting simulation at {utcStartTime}");
            var studentsToJoin = new List<MissionStudent>();
            if (UtcStartTime != null)
            {
                return studentsToJoin;
            }

            UtcStartTime = utcStartTime;

            foreach (var student in Students)
            {
                // The host already runs the session it started, so only non-host students are
                // returned for a join request.
                if (student.IsHost)
                {
                    continue;
                }
                studentsToJoin.Add(student);
            }
            return studentsToJoin;
        }

        public void AddStudent(MissionStudent missionStudent)
        {
            // MissionStudent does not override Equals, so this check compares references. A
            // different instance with the same Simulator would still be added, which is why the
            // model checks ContainsStudent(string) before calling this.
            if (Students.Contains(missionStudent))
            {
                return;
            }
            Students.Add(missionStudent);
        }

        public bool ContainsStudent(Student student)
        {
            foreach (var missionStudent in Students)
            {
                // The match is exact and case-sensitive against "NAME LAST_NAME" joined by a
                // single space. For example, "Ana" and "Ruiz" match only the name "Ana Ruiz".
                if (missionStudent.Name == student.NAME + " " + student.LAST_NAME)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsStudent(string studentID)
        {
            foreach (var missionStudent in Students)
            {
                // Despite the parameter name, the value compared is the student's Simulator field,
                // the same serial number that ContainsSimulator compares.
                if (missionStudent.Simulator == studentID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first student whose Simulator matches, or null if none does.
        /// </summary>
        public MissionStudent GetStudent(string studentID)
        {
            foreach (var missionStudent in Students)
            {
                if (missionStudent.Simulator == studentID)
                {
                    return missionStudent;
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown ID yields false, the same as a non-host.
        /// </summary>
        public bool IsHost(string studentID)
        {
            foreach (var missionStudent in Students)
            {
                if (missionStudent.Simulator == studentID)
                {
                    return missionStudent.IsHost;
                }
            }
            return false;
        }

        public bool ContainsSimulator(Simulator simulator)
        {
            foreach (var student in Students)
            {
                if (student.Simulator == simulator.SERIAL_NUMBER)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh list without every entry for that simulator and swaps it in. Any list
        /// obtained earlier from Students keeps the old entries.
        /// </summary>
        public void RemoveStudent(string missionStudentSimulator)
        {
            var newList = new List<MissionStudent>();
            foreach (var student in Students)
            {
                if (student.Simulator != missionStudentSimulator)
                {
                    newList.Add(student);
                }
            }
            Students = newList;
        }

        /// <summary>
        /// This is set after construction because the model must first look up the host simulator's
        /// IP.
        /// </summary>
        public void AddSessionIp(string sessionIp)
        {
            SessionIp = sessionIp;
        }
    }
}
