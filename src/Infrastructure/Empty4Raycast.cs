/*
 * A graphic that draws no mesh yet still takes part in raycasts, giving an invisible hit area.
 */
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class Empty4Raycast : MaskableGraphic
    {
        protected Empty4Raycast()
        {
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
}
