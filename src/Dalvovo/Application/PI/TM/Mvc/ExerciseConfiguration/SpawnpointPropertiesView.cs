/*
 * Spawn point panel that uses the base element panel unchanged; its overrides only forward
 * listener handling to the base and remove the listeners on ShutDown.
 */
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Dalvovo.Application.Managers.Mvc;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Newtonsoft.Json.Linq;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class SpawnpointPropertiesView : ElementPropertiesView
    {
        public override void ShutDown()
        {
            RemoveListeners();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
        }
    }
}
