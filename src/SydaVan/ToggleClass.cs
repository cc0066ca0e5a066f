/*
 * Abstract base that gives derived classes one public Enable flag.
 */
namespace SydaVan
{
	public abstract class ToggleClass
	{
		public bool Enable;
	}
}
