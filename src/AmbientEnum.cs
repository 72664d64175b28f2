/// <summary>
/// Names the ambient sound choices, with Default as the zero value.
/// </summary>
public enum AmbientEnum
{
    Default,
    AMB_Birds,
    AMB_InsideCar,
}
