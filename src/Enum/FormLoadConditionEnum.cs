namespace DORVANIA.Enum
{
    /// <summary>
    /// Index shows only the port chooser; General adds the product, password and Connect controls.
    /// </summary>
    public enum FormLoadConditionEnum
    {
        Index,
        General
    }
}
