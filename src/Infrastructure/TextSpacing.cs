/*
 * Mesh effect that widens letter spacing by shifting each glyph quad right by _textSpacing times
 * its index, so the first quad stays in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class TextSpacing : BaseMeshEffect
    {
        public float _textSpacing = 1;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0)
            {
                return;
            }

            List<UIVertex> vertexList = new List<UIVertex>();

            vh.GetUIVertexStream(vertexList);
            int count = vh.currentIndexCount;
            // The vertex stream holds six vertices per quad, two triangles, and currentIndexCount
            // matches its length; i/6 is the quad index. For example, i=7 lies in quad 1 and moves
            // by 1 × _textSpacing.
            for (int i = 6; i < count; i++)
            {
                UIVertex tempVec = vertexList[i];
                tempVec.position += new Vector3(_textSpacing * (i / 6), 0, 0);
                vertexList[i] = tempVec;

                // The stream order is v0,v1,v2,v2,v3,v0, so stream offsets 0–2 map to stored
                // vertices 0–2 and offset 4 maps to vertex 3. For example, i=10 writes vertex
                // 1*4+3=7.
                if (i % 6 <= 2)
                {
                    vh.SetUIVertex(tempVec, (i / 6 * 4) + i % 6);
                }

                if (i % 6 == 4)
                {
                    vh.SetUIVertex(tempVec, (i / 6 * 4) + (i % 6) - 1);
                }
            }
        }
    }
}
