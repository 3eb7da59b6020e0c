// Stand-in (plain) for EasyAR, which can't be had here: the camera and its image tracking are a
// device and are not rebuilt. Buffers hold real memory and image-target pictures are decoded for
// real; the tracker stands for the camera: the host says a target is seen or lost
// (ImageTrackerBehaviour.See / Lose) and it calls the loaded target controller as a tracker would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using StbImageSharp;
using UnityEngine;

namespace easyar
{
    /// <summary>
    /// A block of unmanaged memory.
    /// </summary>
    public sealed class Buffer : IDisposable
    {
        private IntPtr _data;
        private readonly int _size;

        private Buffer(int size)
        {
            _size = size;
            _data = Marshal.AllocHGlobal(size);
        }

        public static Buffer create(int size) => new Buffer(size);

        public IntPtr data() => _data;

        public int size() => _size;

        internal byte[] ToArray()
        {
            var bytes = new byte[_size];
            Marshal.Copy(_data, bytes, 0, _size);
            return bytes;
        }

        public void Dispose()
        {
            if (_data != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_data);
                _data = IntPtr.Zero;
            }
        }
    }

    public struct Optional<T>
    {
        public Optional(T value)
        {
            Value = value;
            OnSome = value != null;
        }

        public bool OnSome { get; }

        public T Value { get; }
    }

    public sealed class Image : IDisposable
    {
        private readonly int _width;
        private readonly int _height;

        internal Image(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public int width() => _width;

        public int height() => _height;

        public void Dispose()
        {
        }
    }

    public static class ImageHelper
    {
        /// <summary>
        /// Decodes a PNG or JPEG picture; none for data that is not one.
        /// </summary>
        public static Optional<Image> decode(Buffer buffer)
        {
            try
            {
                var info = ImageInfo.FromStream(new System.IO.MemoryStream(buffer.ToArray()));
                return info == null ? default : new Optional<Image>(new Image(info.Value.Width, info.Value.Height));
            }
            catch (Exception)
            {
                return default;
            }
        }
    }

    public sealed class ImageTargetParameters : IDisposable
    {
        internal Image Image;
        internal string Name;
        internal float Scale = 1;

        public void setImage(Image image) => Image = image;

        public void setName(string name) => Name = name;

        public void setScale(float scale) => Scale = scale;

        public void setUid(string uid)
        {
        }

        public void setMeta(string meta)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Target
    {
        private static int _nextId;
        private readonly int _runtimeId = ++_nextId;
        internal string Name;

        public string name() => Name;

        public int runtimeID() => _runtimeId;
    }

    public sealed class ImageTarget : Target
    {
        private List<Image> _images;
        private float _scale;

        /// <summary>
        /// A target of the parameters' picture; none without one.
        /// </summary>
        public static Optional<ImageTarget> createFromParameters(ImageTargetParameters parameters)
        {
            return parameters.Image == null
                ? default
                : new Optional<ImageTarget>(new ImageTarget { Name = parameters.Name, _scale = parameters.Scale, _images = new List<Image> { parameters.Image } });
        }

        /// <summary>
        /// EasyAR's compiled target data can't be read here: none.
        /// </summary>
        public static Optional<ImageTarget> createFromTargetData(Buffer buffer) => default;

        public float scale() => _scale;

        public List<Image> images() => _images;
    }

    public static class Utility
    {
        /// <summary>
        /// Gives a local path the file:// scheme; a URL stays as it is.
        /// </summary>
        public static string AddFileHeader(string path) => path.Contains("://") ? path : "file://" + path;

        /// <summary>
        /// Sets position, rotation and scale from a pose matrix.
        /// </summary>
        public static void SetMatrixOnTransform(Transform transform, Matrix4x4 matrix)
        {
            Vector3 right = matrix.GetColumn(0), up = matrix.GetColumn(1), forward = matrix.GetColumn(2);
            transform.localPosition = matrix.GetColumn(3);
            transform.localRotation = Quaternion.LookRotation(forward, up);
            transform.localScale = new Vector3(right.magnitude, up.magnitude, forward.magnitude);
        }
    }

    /// <summary>
    /// The image tracker: stands for the camera. Loaded target controllers are told when their
    /// target is seen (OnTracking with its pose each frame, OnFound, Tracked) or lost.
    /// </summary>
    public class ImageTrackerBehaviour : MonoBehaviour
    {
        private readonly List<MonoBehaviour> _controllers = new List<MonoBehaviour>();
        private readonly HashSet<MonoBehaviour> _seen = new HashSet<MonoBehaviour>();

        public void LoadImageTarget(MonoBehaviour controller, Action<Target, bool> callback)
        {
            _controllers.Add(controller);
            callback?.Invoke(TargetOf(controller), true);
        }

        public void UnloadImageTarget(MonoBehaviour controller, Action<Target, bool> callback)
        {
            _controllers.Remove(controller);
            _seen.Remove(controller);
            callback?.Invoke(TargetOf(controller), true);
        }

        /// <summary>
        /// Stand-in only: the camera sees the target of that name; false if none is loaded.
        /// </summary>
        public bool See(string targetName)
        {
            var controller = Find(targetName);
            if (controller == null)
            {
                return false;
            }
            _seen.Add(controller);
            Track(controller);
            Send(controller, "OnFound");
            SetTracked(controller, true);
            return true;
        }

        /// <summary>
        /// Stand-in only: the camera loses the target of that name.
        /// </summary>
        public bool Lose(string targetName)
        {
            var controller = Find(targetName);
            if (controller == null || !_seen.Remove(controller))
            {
                return false;
            }
            SetTracked(controller, false);
            Send(controller, "OnLost");
            return true;
        }

        private void Update()
        {
            foreach (var controller in _seen.ToList().Where(c => c != null))
            {
                Track(controller);
            }
        }

        private MonoBehaviour Find(string targetName) => _controllers.FirstOrDefault(c => c != null && TargetOf(c)?.name() == targetName);

        /// <summary>
        /// The target sits one unit in front of the camera.
        /// </summary>
        private static void Track(MonoBehaviour controller)
        {
            controller.GetType().GetMethod("OnTracking")?.Invoke(controller, new object[] { Matrix4x4.TRS(Vector3.forward, Quaternion.identity, Vector3.one) });
        }

        private static void Send(MonoBehaviour controller, string message) => controller.GetType().GetMethod(message)?.Invoke(controller, null);

        private static void SetTracked(MonoBehaviour controller, bool tracked) => controller.GetType().GetProperty("Tracked")?.SetValue(controller, tracked);

        private static Target TargetOf(MonoBehaviour controller) => controller.GetType().GetMethod("Target", Type.EmptyTypes)?.Invoke(controller, null) as Target;
    }
}
