/*
 * Property panel that adds nothing to the base element panel: its overrides only call the base
 * methods, and ShutDown removes the listeners the base Initialize added.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Dalvovo.Application.Managers.Mvc;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Newtonsoft.Json.Linq;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class ExamplePropertiesView : ElementPropertiesView
    {
        public override void ShutDown()
        {
            RemoveListeners();
        }

        public override void Initialize(short elementID, LocalElements element)
        {
            base.Initialize(elementID, element);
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
