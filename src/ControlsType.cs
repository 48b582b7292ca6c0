/// <summary>
/// Names the two control schemes; the scene starts GameSettings on Simple.
/// </summary>
public enum ControlsType {
    Accelerometer,
    Simple
}
