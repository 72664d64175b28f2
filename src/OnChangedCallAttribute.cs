/*
 * PropertyAttribute holding one method-name string, set once by its constructor.
 */
using UnityEngine;

public class OnChangedCallAttribute : PropertyAttribute
{
    public string MethodName { get; }

    public OnChangedCallAttribute(string methodNameNoArguments)
    {
        MethodName = methodNameNoArguments;
    }
}
