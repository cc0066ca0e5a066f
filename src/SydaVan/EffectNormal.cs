/*
 * Effect with no behaviour beyond the shared EffectBase.
 */
using UnityEngine;

namespace SydaVan
{
    public class EffectNormal : EffectBase
    {

    }
}
