/*
 * Registry-based factory that builds the data model for each element kind, each with a fresh
 * property object. Only Object uses the prefab index; SpawnPoints, Route and Trigger get 0.
 * Unregistered kinds throw ArgumentException instead of returning null.
 */
using Dalvovo.Application.PI.TM.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseElements;
using System;
using System.Collections.Generic;
using VContainer;

public class ElementFactory
{
    /// <summary>
    /// Keyed by element kind. Each delegate takes the prefab index and returns a new model.
    /// </summary>
    private readonly Dictionary<LocalElements, Func<int, ExerciseElement>> _registry = new Dictionary<LocalElements, Func<int, ExerciseElement>>();

    public ElementFactory()
    {
        Register(LocalElements.Object, prefabIndex => new ObjectElement(new ObjectProperty(), LocalElements.Object, prefabIndex));
        Register(LocalElements.SpawnPoints, _ => new SpawnPointElement(new SpawnPointProperty(), LocalElements.SpawnPoints, 0));
        Register(LocalElements.Route, _ => new RouteElement(new RouteProperty(), LocalElements.Route, 0));
        Register(LocalElements.Trigger, _ => new TriggerElement(new TriggerProperty(), LocalElements.Trigger, 0));
    }

    /// <summary>
    /// Assigns through the indexer, so registering a kind a second time replaces the earlier
    /// creator.
    /// </summary>
    void Register(LocalElements key, Func<int, ExerciseElement> creator)
    {
        _registry[key] = creator;
    }

    /// <summary>
    /// For example, CreateElement(Route, 2) still builds a RouteElement with index 0, while
    /// CreateElement(Object, 2) keeps 2.
    /// </summary>
    public ExerciseElement CreateElement(LocalElements elementType, int prefabIndex = 0)
    {
        if (_registry.TryGetValue(elementType, out var creator))
        {
            return creator(prefabIndex);
        }
        throw new ArgumentException($"Element type {elementType} is not registered.");
    }
}
