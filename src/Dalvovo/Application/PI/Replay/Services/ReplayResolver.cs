/*
 * Connects the recording and playback sides of the replay system. RecordResolve adds the fixed set
 * of recorder components to a GameObject. On playback, PlayerResolve maps each RecorderID read
 * from a file to a player component type, adds that component to the object and injects its
 * dependencies through VContainer. EndOfFile is the marker string written last in each file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    internal static class ReplayResolver
    {
        /// <summary>
        /// Written as the final string of a replay file by RecordService.SaveReplayFile.
        /// </summary>
        public const string EndOfFile = "@EF";

        private static Dictionary<RecorderID, Type> replayIdToPlayer;

        // Static constructor ensures static fields are initialized before first use
        static ReplayResolver()
        {
            Init();
        }

        private static void Init()
        {
            // Each RecorderID that can appear in a file needs an entry here; an ID without one
            // makes PlayerResolve throw.
            replayIdToPlayer = new Dictionary<RecorderID, Type>
            {
                { RecorderID.ROOT_VEHICLE, typeof(ReplayRootVehiclePlayer) },
                { RecorderID.GRAPHIC_VEHICLE, typeof(ReplayGraphicVehiclePlayer) },
                { RecorderID.TRANSFORM, typeof(ReplayTransformPlayer) },
                { RecorderID.GEOLOCALIZATION_VEHICLE, typeof(ReplayGeolocalizationVehiclePlayer) },
                { RecorderID.INCLINATION_VEHICLE, typeof(ReplayInclinationVehiclePlayer) },
                { RecorderID.DIRECTIONAL_VELOCITY_VEHICLE, typeof(ReplayDirectionalVelocityVehiclePlayer) },
                { RecorderID.PHYSICS, typeof(ReplayPhysicsPlayer) },
                { RecorderID.TURRET_TRANSFORM, typeof(ReplayTurretTransformPlayer) },
            };
        }

        internal static void RecordResolve(GameObject replayGo, IObjectResolver objectResolver)
        {
            // Calls BaseRecorder.AddRecorder for each of the eight recorder types, in this order,
            // with the same resolver.
            BaseRecorder.AddRecorder<ReplayRootVehicleRecorder>(replayGo, objectResolver);
            BaseRecorder.AddRecorder<ReplayGraphicVehicleRecorder>(replayGo, objectResolver);
            BaseRecorder.AddRecorder<ReplayTransformRecorder>(replayGo, objectResolver);
            BaseRecorder.AddRecorder<ReplayGeolocalizationVehicleRecorder>(replayGo, objectResolver);
            BaseRecorder.AddRecorder<ReplayInclinationVehicleRecorder>(replayGo, objectResolver);
            BaseRecorder.AddRecorder<ReplayDirectionalVelocityVehicleRecorder>(replayGo, objectResolver);
            BaseRecorder.AddRecorder<ReplayPhysicsRecorder>(replayGo,objectResolver);
            BaseRecorder.AddRecorder<ReplayTurretTransformRecorder>(replayGo,objectResolver);
        }

        internal static IReplayPlayer PlayerResolve(GameObject replayGo, RecorderID recorderId,
            IObjectResolver objectResolver)
        {
            var type = GetPlayerTypeForRecorderId(recorderId);
            if (type == null)
            {
                throw new ArgumentException($"No player type found for RecorderID {recorderId}");
            }

            // Add the component to the GameObject
            var player = replayGo.AddComponent(type);

            // Inject dependencies using VContainer
            objectResolver.Inject(player);

            // If the mapped type does not implement IReplayPlayer, this returns null.
            return player as IReplayPlayer;
        }

        public static Type GetPlayerTypeForRecorderId(RecorderID recorderId)
        {
            // On a miss, TryGetValue leaves type null, and the caller treats that as an unknown
            // ID.
            replayIdToPlayer.TryGetValue(recorderId, out var type);
            return type;
        }
    }
}
