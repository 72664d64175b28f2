/*
 * One bus entry: the channel and key it was written under plus an untyped Value. The Is helpers
 * test Value's runtime type exactly, so an int is not a float, a null Value fails all four, and a
 * string passes both IsString and IsIEnumerable.
 */
using System.Collections;
using Dalvovo.Application.PS.Services;

public class DatabusObject
{
    public DatabusChannel Channel { get; set; }
    public DataBusKey Id { get; set; }
    public object Value { get; set; }
    
    public DatabusObject() {}

    public DatabusObject(DatabusChannel channel, DataBusKey id, object value)
    {
        Channel = channel;
        Id = id;
        Value = value;
    }

    public bool IsInt()
    {
        return Value is int;
    }
    
    public bool IsFloat()
    {
        return Value is float;
    }
    
    public bool IsString()
    {
        return Value is string;
    }
    
    public bool IsIEnumerable()
    {
        return Value is IEnumerable;
    }
}
