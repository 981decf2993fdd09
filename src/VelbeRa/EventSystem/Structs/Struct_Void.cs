namespace VelbeRa.EventSystem.Structs
{
    /// <summary>
    /// Empty value carried by events that pass no data.
    /// </summary>
    [System.Serializable]
    public struct Struct_Void
    {
    }
}
