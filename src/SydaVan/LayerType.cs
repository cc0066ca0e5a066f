/*
 * Layer name strings for units, walls, fences and bullets, held as static fields.
 */
namespace SydaVan
{
	public class LayerType
	{
		public static string LayerUnit = "LayerUnit";
		public static string LayerWall = "LayerWall";
		public static string LayerFence = "LayerFence";
		public static string LayerBullet = "LayerBullet";
	}
}
