namespace DORVANIA.Enum
{
    /// <summary>
    /// What a run of numbered packets carries. Only Picture packets hold a picture index.
    /// </summary>
    public enum BinaryTypeEnum
    {
        Picture,
        Preview,
        Firmware
    }
}
