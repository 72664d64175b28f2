using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MyGenericList<T> : List<T>
{
    [SerializeField] public List<T> items; // <- Traspaso de items
}

[System.Serializable]
public class MyClass
{
    /// <summary>
    /// Facilita la identificacion de la instancia en el inspector sin tocar el alias (campo "name")
    /// </summary>
    [Dalvovo.Utils.ReadOnly]
    public string name;

    [SerializeField]
    private int id;

    /// <summary>
    /// Getter-only auto property, separate from the serialized id field.
    /// </summary>
    public int Id { get; }

    [SerializeField]
    private VerduraType verdType;

    public VerduraType VerdType
    {
        get { return verdType; }
        set
        {
            verdType = value;
        }
    }

    public enum VerduraType {
        berenjena,
        calabacin
    }

    public MyClass() {
        Id = 0;
    }

    private void onSerializedPropertyChange()
    {
        // Copies the enum name into the label shown in the inspector.
        name = verdType.ToString(); // si quisieramos dictaminar un nombre desde el propio Inspector.
    }
}

[System.Serializable]
public class Verduras : MonoBehaviour
{
    public List<MyClass> myClassUnityList = new(); // Como la Unity's XD

    [SerializeField]
    public MyGenericList<MyClass> classGenericList = new(); // Garantiza no-null input and genericList
}
