/*
 * Static helpers, mostly extensions, for Unity objects: texture-to-sprite swaps, reparenting,
 * parsing comma-separated vectors, turning an object toward the Vuforia AR camera, toggling
 * renderers and layers across a hierarchy, and CPU pixel work on textures. The pixel helpers use
 * GetPixel/SetPixel followed by Apply, so their textures must be readable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace Fensabex.Infrastructure
{
    public static class UnityUtils
    {
        /// <summary>
        /// Pivot example: a 100x200 current sprite with pixel pivot (50, 100) gives the new sprite,
        /// which covers the whole texture, a pivot of (0.5, 0.5).
        /// </summary>
        public static void ChangeImageSprite(this Image image,Texture2D texture)
        {
            if (null == image || null == texture)
            {
                return;
            }

            // Sets overrideSprite, so image.sprite stays unchanged. The pivot is copied from the
            // current sprite, where it is in pixels, as a fraction of its size, or default when
            // there is none. Null input does nothing.
            image.overrideSprite = Sprite.Create(texture,
                new Rect(Vector2.zero, new Vector2(texture.width, texture.height)),image.sprite == null ? default : new Vector2(image.sprite.pivot.x / image.sprite.rect.width, image.sprite.pivot.y / image.sprite.rect.height));
        }

        //获取StreamingAssets目录
        public static string GetStreamingAssetsPath()
        {
            return UnityEngine.Application.streamingAssetsPath;
        }

        //保持原有坐标信息下设置父节点
        public static void SetParentStayLocal(this Transform current, Transform parent)
        {
            // The world position is captured but assigned as localPosition, so the numbers carry
            // over rather than the placement: world (1,2,3) becomes local (1,2,3) under the new
            // parent. Rotation and scale keep their local values.
            Vector3 position = current.position;
            Vector3 localEulerAngles = current.localEulerAngles;
            Vector3 localScale = current.localScale;
            current.SetParent(parent);

            current.localPosition = position;
            current.localEulerAngles = localEulerAngles;
            current.localScale = localScale;
        }

        public static Vector2? ToVector2(string vectorString)
        {
            // Only the first two parts are read, so "1.5,2,9" gives (1.5, 2); fewer than two parts
            // or a failed conversion returns null.
            string[] temp = vectorString.Split(',');

            if (temp.Length < 2)
            {
                return null;
            }
            try
            {
                float x = Convert.ToSingle(temp[0]);
                float y = Convert.ToSingle(temp[1]);
                return new Vector2(x, y);
            }
            catch
            {
                return null;
            }
        }

        // 解析字符串为Vector3
        public static Vector3 ToVector3(string vectorString)
        {
            string[] temp = vectorString.Split(',');
            try
            {
                // Missing parts default to 0, so "3,4" gives (3, 4, 0); any conversion failure
                // returns Vector3.zero rather than null.
                float x = 0, y = 0, z = 0;
                x = Convert.ToSingle(temp[0]);
                if (temp.Length > 1)
                {
                    y = Convert.ToSingle(temp[1]);
                }
                if (temp.Length > 2)
                {
                    z = Convert.ToSingle(temp[2]);
                }
                return new Vector3(x, y, z);
            }
            catch
            {
                return Vector3.zero;
            }
        }

        // 使广告牌朝向相机
        public static void RotateTowardCamera(GameObject augmentation)
        {
            if (VuforiaManager.Instance.ARCameraTransform != null)
            {
                var lookAtPosition = VuforiaManager.Instance.ARCameraTransform.position - augmentation.transform.position;
                // Zeroing y limits the rotation to the vertical axis, so the object turns toward
                // the camera without tilting.
                lookAtPosition.y = 0;
                var rotation = Quaternion.LookRotation(lookAtPosition);
                augmentation.transform.rotation = rotation;
            }
        }
        // 控制模型显隐
        public static void SetVisible(GameObject gameObject, bool isVisible)
        {
            if (gameObject == null)
            {
                return;
            }
            // Inactive children are included, so their renderers are switched too and match once
            // activated; colliders and other components are untouched.
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer renderer in renderers)
            {
                renderer.enabled = isVisible;
            }
        }

        public static void SetLayer(this GameObject root, int layer)
        {
            root.layer = layer;
            for (int i = 0; i < root.transform.childCount; i++)
            {
                SetLayer(root.transform.GetChild(i).gameObject, layer);
            }
        }


        //调整贴图大小
        public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
        {
            Texture2D texture = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);

            for (int i = 0; i < texture.height; ++i)
            {
                for (int j = 0; j < texture.width; ++j)
                {
                    // Samples the source bilinearly at normalized coordinates; a 2x2 target reads
                    // u and v at 0 and 0.5. The result is a new RGBA32 texture without mipmaps.
                    Color newColor = source.GetPixelBilinear((float)j / texture.width, (float)i / texture.height);
                    texture.SetPixel(j, i, newColor);
                }
            }

            texture.Apply();

            return texture;
        }

        /// <summary>
        /// 截取圆形图片
        /// </summary>
        public static void CutCircle(Texture2D source, float radius)
        {
            float centerY = source.height / 2f;//圆心
            float CenterX = source.width / 2f;//圆心

            float r = radius * radius;
            for (int i = 0; i < source.height; i++)//遍历每一个像素点，把圆以外的透明
            {
                for (int j = 0; j < source.width; j++)
                {
                    // Squared distances avoid a square root, and the source is changed in place.
                    // In a 100x100 texture with radius 50, corner pixel (0,0) has squared distance
                    // 5000 > 2500 and becomes transparent.
                    if ((i - centerY) * (i - centerY) + (j - CenterX) * (j - CenterX) > r)
                    {
                        Color temp = source.GetPixel(j, i);
                        temp.a = 0;
                        source.SetPixel(j, i, temp);
                    }
                }
            }
            source.Apply();
        }
    }
}
