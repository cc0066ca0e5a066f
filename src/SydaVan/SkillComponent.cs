/*
 * An empty component type with no behaviour of its own.
 */
namespace SydaVan
{
    public class SkillComponent : Component
    {
    }
}
