namespace SydaVan
{
    /// <summary>
    /// Base of buff expand configs; each subclass's [Buff] attribute names the ability it creates.
    /// </summary>
    public abstract class BuffExpandAbilityConfigBase
    {
    }
}
