/*
 * Tests the telematics interop against a JSON store in the world's data folder, and the licence
 * check. A helper points the data path at that folder, can write the store, and builds an
 * InteropSocrates with a recording error manager and simulator SN-7. The tests check list queries
 * with search terms, increasing mission ids, exercise lookups, and the begin and end of sessions
 * against the store. Failed requests should surface as exceptions that name the request. The last
 * test expects a refused licence to return false and raise exactly one error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvovo.Application;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Services.Telematics;
using UnityEngine;
using VContainer.Unity;
using Xunit;

namespace Dalvovo.Tests
{
    public class TelematicsTests
    {
        private const string StoreFile = "configuration/telematics/Socrates.json";

        /// <summary>
        /// Test double that keeps each raised error's group, code and message and drops the stack
        /// trace, so tests can assert on exactly what was raised.
        /// </summary>
        private sealed class Errors : IErrorManager
        {
            public readonly List<(int group, int code, string message)> Raised = new List<(int, int, string)>();
            public void RaiseError(int errGroup, int errCode, string exceptionMessage, string stackTrace = "")
                => Raised.Add((errGroup, errCode, exceptionMessage));
        }

        /// <summary>The real interop on a back office holding the given store, for simulator SN-7.</summary>
        private static InteropSocrates Socrates(World world, string store = null)
        {
            // Points the engine data path at this world's folder before the store is written and
            // the interop is built.
            UnityEngine.Application.dataPath = world.DataPath;
            // A null store leaves any existing file alone, so a second interop on the same world
            // reopens the same store.
            if (store != null)
            {
                Directory.CreateDirectory(Path.Combine(world.DataPath, "configuration/telematics"));
                world.Write(StoreFile, store);
            }
            var socrates = new InteropSocrates(new Errors(), new ApplicationInfo { ProfileMode = "PI" });
            socrates.Initialize(new CheckSimResponse { SerialNumber = "SN-7", HWID = "HW-7" });
            return socrates;
        }

        /// <summary>
        /// Students and exercises fragment without outer braces, spliced into each store's JSON.
        /// Two last names contain "gar" and one does not, which the search tests rely on.
        /// </summary>
        private const string People = @"""STUDENTS"":[
            {""MEMBER_ID"":""S1"",""NAME"":""Ana"",""LAST_NAME"":""García""},
            {""MEMBER_ID"":""S2"",""NAME"":""Luis"",""LAST_NAME"":""Gómez""},
            {""MEMBER_ID"":""S3"",""NAME"":""Marta"",""LAST_NAME"":""Garcés""}],
          ""EXERCISES"":[
            {""EXERCISE_ID"":""E1"",""NAME"":""Night driving"",""DESCRIPTION"":""City at night"",""FILE_PATH"":""tm/e1.json""},
            {""EXERCISE_ID"":""E2"",""NAME"":""Roundabouts"",""DESCRIPTION"":""Give way"",""FILE_PATH"":""tm/e2.json""}]";

        [Fact]
        public void ListRequestsAnswerFromTheStoreFilteredByTheSearchTerm()
        {
            using var world = new World();
            var socrates = Socrates(world, "{" + People + @",
                ""SESSIONS"":[{""SESSION_ID"":""9"",""MISSION_ID"":""4"",""STUDENT_ID"":""S2"",""END_TIME"":""11:00""}],
                ""SCENERIES"":[{""ID"":""1"",""NAME"":""City""}],
                ""VEHICLES"":[{""ID"":""car"",""NAME"":""Car""},{""ID"":""bus"",""NAME"":""Bus""}],
                ""SIMULATORS"":[{""SERIAL_NUMBER"":""SN-7"",""HWID"":""HW-7""}]}");

            Assert.Equal(new[] { "S1", "S2", "S3" }, socrates.GetStudents().Select(s => s.MEMBER_ID));
            // The match is case-insensitive: "gar" finds García (S1) and Garcés (S3), skips Gómez,
            // and keeps the store order.
            Assert.Equal(new[] { "S1", "S3" }, socrates.GetStudents("gar").Select(s => s.MEMBER_ID));
            // A two-word term that spans first and last name matches only Ana García.
            Assert.Equal("García", Assert.Single(socrates.GetStudents("ana garcía")).LAST_NAME);
            // "NIGHT" finds "Night driving", so exercise names are matched without regard to case
            // as well.
            Assert.Equal("tm/e1.json", Assert.Single(socrates.GetExercises("NIGHT")).FILE_PATH);
            Assert.Empty(socrates.GetExercises("motorway"));
            var session = Assert.Single(socrates.GetSessions());
            Assert.Equal(("9", "4", "S2", "11:00"), (session.SESSION_ID, session.MISSION_ID, session.STUDENT_ID, session.END_TIME));
            Assert.Equal("City", Assert.Single(socrates.GetSceneries()).NAME);
            Assert.Equal(new[] { "car", "bus" }, socrates.GetVehicles().Select(v => v.ID));
            Assert.Equal("HW-7", Assert.Single(socrates.GetSimulators()).HWID);
        }

        [Fact]
        public void MissionIdsIncreaseAndSessionsOpenAndClose()
        {
            using var world = new World();
            var socrates = Socrates(world, "{" + People + "}");

            // Ids start at 1 on a fresh store and grow by one per call.
            Assert.Equal(1, socrates.GetMissionId());
            Assert.Equal(2, socrates.GetMissionId());
            // A new interop on the same folder continues at 3, so the count does not restart per
            // instance.
            Assert.Equal(3, Socrates(world).GetMissionId());

            Assert.Equal("tm/e2.json", socrates.ExerciseInfo("S1", "1", "E2").FilePath);
            // With no exercise id but a scenario config, the file path comes back empty rather
            // than null.
            Assert.Equal("", socrates.ExerciseInfo("S1", "1", config: new ExerciseConfig { Scenario = "City" }).FilePath);

            var first = socrates.SessionBegin("S1", "1", "E2");
            var second = socrates.SessionBegin("S3", "2", config: new ExerciseConfig { Scenario = "City" });
            // Session ids are numeric strings, and a later session gets a larger one.
            Assert.True(int.Parse(second) > int.Parse(first));
            var open = socrates.GetSessions().Single(s => s.SESSION_ID == first);
            // An open session stores the full name as first and last name joined by a space, the
            // exercise name, the serial number passed to Initialize, and an empty END_TIME.
            Assert.Equal(("1", "Ana García", "Roundabouts", "SN-7", ""), (open.MISSION_ID, open.STUDENT_NAME, open.EXERCISE_NAME, open.SERIAL_NUMBER_SIM, open.END_TIME));
            // Without an exercise, the scenario name is stored as EXERCISE_NAME.
            Assert.Equal("City", socrates.GetSessions().Single(s => s.SESSION_ID == second).EXERCISE_NAME);

            // Ending the session records both the begin and end times given; the other session
            // stays open with an empty END_TIME.
            socrates.SessionEnd("S1", "1", first, "10:00", "10:30");
            var closed = socrates.GetSessions().Single(s => s.SESSION_ID == first);
            Assert.Equal(("10:00", "10:30"), (closed.BEGIN_TIME, closed.END_TIME));
            Assert.Equal("", socrates.GetSessions().Single(s => s.SESSION_ID == second).END_TIME);

            // A second end on a closed session throws a plain Exception naming the request, the
            // session id and the reason.
            var again = Assert.Throws<Exception>(() => socrates.SessionEnd("S1", "1", first, "10:00", "10:40"));
            Assert.Contains("'SESSION_END_REQUEST' failed: Session " + first + " is already closed", again.Message);
            var unknown = Assert.Throws<Exception>(() => socrates.SessionBegin("S9", "1", "E1"));
            Assert.Contains("'SESSION_BEGIN_REQUEST' failed", unknown.Message);
            Assert.Contains("S9", unknown.Message);
            // Neither failed request added a session, so only the two begun remain.
            Assert.Equal(2, socrates.GetSessions().Count);
        }

        [Fact]
        public void TheLicenceRefusalIsAFailureRaisedWithItsMessage()
        {
            // No World or store here: Initialize should fail, leave SimInfo null, and raise a
            // single error in group 7, code 0, whose message names the PS profile.
            var errors = new Errors();
            var cerberus = new InteropCerberus(errors, new ApplicationInfo { ProfileMode = "PS" });

            Assert.False(cerberus.Initialize());
            Assert.Null(cerberus.SimInfo);
            var (group, code, message) = Assert.Single(errors.Raised);
            Assert.Equal((7, 0), (group, code));
            Assert.Contains("Licence check refused: no licence for SIMESCOP (PS", message);
        }
    }
}
