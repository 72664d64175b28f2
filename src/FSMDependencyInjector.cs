/*
 * At Start, walks the graph of every FSMOwner on this GameObject and runs each node task and each
 * connection task through the container, so their [Inject] methods receive services. ActionList
 * and ConditionList are unpacked so each contained task is injected on its own. Resolve must have
 * been called by the container before Start, because _resolver is used there.
 */
using VContainer.Unity;
using VContainer;
using UnityEngine;
using NodeCanvas.StateMachines;
using NodeCanvas.Tasks;
using NodeCanvas.Framework;

[RequireComponent(typeof(FSMOwner))]
public class FSMDependencyInjector : MonoBehaviour
{
    private IObjectResolver _resolver;

    [Inject]
    public void Resolve(IObjectResolver resolver)
    {
        _resolver = resolver;
    }

    private void Start()
    {
        foreach (var fsmOwner in GetComponents<FSMOwner>())
        {
            var graph = fsmOwner.graph;
            foreach (var node in graph.allNodes)
            {
                if (node is ITaskAssignable t)
                {
                    // The list object itself is not injected, only its entries.
                    if (t.task is ActionList actionList)
                    {
                        foreach (var action in actionList.actions)
                            _resolver.Inject(action);
                    }
                    else if (t.task != null)
                    {
                        _resolver.Inject(t.task);
                    }
                }
            }

            // Connections are scanned the same way, with ConditionList in place of ActionList.
            foreach (var conn in graph.GetAllConnections())
            {
                if (conn is ITaskAssignable t)
                {
                    if (t.task is ConditionList conditionList)
                    {
                        foreach (var condition in conditionList.conditions)
                            _resolver.Inject(condition);
                    }
                    else if (t.task != null)
                    {
                        _resolver.Inject(t.task);
                    }
                }
            }
        }
    }
}
