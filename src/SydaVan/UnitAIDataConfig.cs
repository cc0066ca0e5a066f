namespace SydaVan
{
    /// <summary>
    /// AI settings of a unit asset; nothing reads them yet.
    /// </summary>
    public class UnitAIDataConfig
    {
    }
}
