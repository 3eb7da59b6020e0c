// Stand-in player: the phone running the app. It boots the app's scenes and carries out the
// commands that stand for the user's fingers, the camera and the back key, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using easyar;
using Fensabex.Infrastructure;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

namespace StubPlayer
{
    public static class Phone
    {
        private const float FrameTime = 1f / 40;
        private const int GestureFrames = 10;

        /// <summary>
        /// How time passes: real time in the player, fixed steps in the tests.
        /// </summary>
        public static Action<float> Wait = Engine.RunRealTime;

        /// <summary>
        /// Starts the app as the phone does: installs the content and loads the Startup scene.
        /// </summary>
        public static void Boot()
        {
            Engine.Reset();
            GuiManager.singleLoadedGui.Clear();
            Scenes.Install();
            SceneManager.LoadScene("Startup");
        }

        /// <summary>
        /// Carries out one command line (see README); show returns the screen, the others null.
        /// </summary>
        public static string Run(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }
            var rest = string.Join(" ", words.Skip(1));
            try
            {
                switch (words[0])
                {
                    case "wait":
                        Wait(Number(words[1]));
                        return null;
                    case "show":
                        return Show();
                    case "click":
                        Click(rest);
                        break;
                    case "swipe":
                        Swipe(words[1] == "left");
                        break;
                    case "press":
                        Press(rest);
                        break;
                    case "drag":
                        Drag(words[1], Number(words[2]), Number(words[3]));
                        break;
                    case "pinch":
                        Pinch(Number(words[1]), Number(words[2]));
                        break;
                    case "see":
                        Track(words[1], true);
                        break;
                    case "lose":
                        Track(words[1], false);
                        break;
                    case "back":
                        Input.PressKey(KeyCode.Escape);
                        break;
                    default:
                        Say("unknown command: " + line);
                        return null;
                }
            }
            catch (IndexOutOfRangeException)
            {
                Say("missing argument: " + line);
                return null;
            }
            Wait(FrameTime);
            return null;
        }

        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        private static void Say(string message) => Debug.Log("[player] " + message);

        private static IEnumerable<GameObject> LoadedObjects()
        {
            for (var i = 0; i < SceneManager.sceneCount; i++)
            {
                foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                {
                    foreach (var go in Walk(root.transform))
                    {
                        yield return go;
                    }
                }
            }
        }

        private static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform child in t)
            {
                foreach (var go in Walk(child))
                {
                    yield return go;
                }
            }
        }

        /// <summary>
        /// The active object of that name drawn on top (the last one in hierarchy order).
        /// </summary>
        private static GameObject FindActive(string name)
        {
            var found = LoadedObjects().LastOrDefault(go => go.name == name && go.activeInHierarchy);
            if (found == null)
            {
                Say($"no active object named {name}");
            }
            return found;
        }

        private static Vector3 ScreenPoint(GameObject go)
        {
            var camera = UnityEngine.Camera.main;
            return camera == null ? new Vector3(Screen.width / 2f, Screen.height / 2f) : camera.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>
        /// The nearest object up from go with an enabled handler of that kind, as the event system
        /// finds it.
        /// </summary>
        private static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handler = t.GetComponents<T>().FirstOrDefault(h => !(h is Behaviour b) || b.isActiveAndEnabled);
                if (handler != null)
                {
                    return handler;
                }
            }
            return null;
        }

        private static void Click(string name)
        {
            var target = FindActive(name);
            if (target == null)
            {
                return;
            }
            if (target.transform.lossyScale.x == 0 || target.transform.lossyScale.y == 0)
            {
                Say($"{name} is not visible (scaled to zero)");
                return;
            }
            Say("click " + name);
            var data = new PointerEventData { position = ScreenPoint(target) };
            // Only the first enabled handler on the nearest object gets each event, and no raycast
            // picks the target. Unity's ExecuteEvents calls every enabled handler of that kind on
            // the object the EventSystem raycast hits, so a covered button or one with
            // raycastTarget off is still clicked here but not in Unity.
            Handler<IPointerDownHandler>(target)?.OnPointerDown(data);
            Handler<IPointerUpHandler>(target)?.OnPointerUp(data);
            Handler<IPointerClickHandler>(target)?.OnPointerClick(data);
        }

        /// <summary>
        /// A horizontal swipe across the screen, as OnGUI sees it (mouse down, then up).
        /// </summary>
        private static void Swipe(bool left)
        {
            Say("swipe " + (left ? "left" : "right"));
            float from = left ? 575 : 175, to = left ? 175 : 575;
            // Only MouseDown and MouseUp are queued, with no MouseDrag events between them as a
            // real drag in Unity would give.
            Engine.PendingGuiEvents.Enqueue(new UnityEngine.Event { type = EventType.MouseDown, mousePosition = new Vector2(from, 667) });
            Engine.PendingGuiEvents.Enqueue(new UnityEngine.Event { type = EventType.MouseUp, mousePosition = new Vector2(to, 667) });
        }

        /// <summary>
        /// Sends a mouse message to the enabled scripts of the touched object (or, when none takes
        /// it, of its nearest parent that does), as Unity does for a touched collider.
        /// </summary>
        private static void SendMouse(GameObject go, string message)
        {
            // No collider or physics raycast is needed here, and the message climbs to parents.
            // Unity sends OnMouse messages only to the object whose collider the pointer hits, or
            // to its attached rigidbody's object.
            for (var t = go.transform; t != null; t = t.parent)
            {
                var receivers = t.GetComponents<MonoBehaviour>()
                    .Select(b => (Behaviour: b, Method: b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)))
                    .Where(r => r.Method != null)
                    .ToList();
                if (receivers.Count > 0)
                {
                    foreach (var (behaviour, method) in receivers.Where(r => r.Behaviour.isActiveAndEnabled))
                    {
                        try
                        {
                            method.Invoke(behaviour, null);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException);
                        }
                    }
                    return;
                }
            }
        }

        private static void Press(string name)
        {
            var target = FindActive(name);
            if (target == null)
            {
                return;
            }
            Say("press " + name);
            var point = ScreenPoint(target);
            Input.SetMouse(point, true);
            Input.SetTouches(new Touch { position = point, phase = TouchPhase.Began });
            SendMouse(target, "OnMouseDown");
            Wait(FrameTime);
            Input.SetMouse(point, false);
            // The touch vanishes here with no frame in the Ended phase, which Unity reports in the
            // frame a finger lifts.
            Input.SetTouches();
            // OnMouseUpAsButton is not sent, though Unity sends it after OnMouseUp when the press
            // starts and ends on the same collider.
            SendMouse(target, "OnMouseUp");
        }

        /// <summary>
        /// One finger on the object, moving dx, dy pixels over a few frames.
        /// </summary>
        private static void Drag(string name, float dx, float dy)
        {
            var target = FindActive(name);
            if (target == null)
            {
                return;
            }
            Say($"drag {name} by ({dx}, {dy})");
            var point = ScreenPoint(target);
            var step = new Vector3(dx, dy) / GestureFrames;
            Input.SetMouse(point, true);
            Input.SetTouches(new Touch { position = point, phase = TouchPhase.Began });
            SendMouse(target, "OnMouseDown");
            for (var i = 0; i < GestureFrames; i++)
            {
                Wait(FrameTime);
                point += step;
                Input.SetMouse(point, true);
                Input.SetTouches(new Touch { position = point, deltaPosition = step, phase = TouchPhase.Moved });
                SendMouse(target, "OnMouseDrag");
            }
            Wait(FrameTime);
            Input.SetMouse(point, false);
            Input.SetTouches();
            SendMouse(target, "OnMouseUp");
        }

        /// <summary>
        /// Two fingers 200 pixels apart; the second moves grow pixels away and twist pixels
        /// sideways over a few frames.
        /// </summary>
        private static void Pinch(float grow, float twist)
        {
            Say($"pinch {grow} {twist}");
            var first = new Touch { fingerId = 0, position = new Vector2(375, 567), phase = TouchPhase.Began };
            var second = new Touch { fingerId = 1, position = new Vector2(375, 767), phase = TouchPhase.Began };
            Input.SetTouches(first, second);
            var step = new Vector2(twist, grow) / GestureFrames;
            for (var i = 0; i < GestureFrames; i++)
            {
                Wait(FrameTime);
                first.phase = TouchPhase.Stationary;
                first.deltaPosition = Vector2.zero;
                second.phase = TouchPhase.Moved;
                second.position += step;
                second.deltaPosition = step;
                Input.SetTouches(first, second);
            }
            Wait(FrameTime);
            Input.SetTouches();
        }

        private static void Track(string target, bool seen)
        {
            var tracker = UnityEngine.Object.FindObjectOfType<ImageTrackerBehaviour>();
            var done = tracker != null && (seen ? tracker.See(target) : tracker.Lose(target));
            Say(done ? $"the camera {(seen ? "sees" : "loses")} {target}" : $"the camera has no target {target} {(seen ? "loaded" : "in sight")}");
        }

        /// <summary>
        /// The screen: every active object under the canvases, with what it shows.
        /// </summary>
        public static string Show()
        {
            var text = new StringBuilder("[screen]\n");
            foreach (var canvas in LoadedObjects().Where(go => go.activeInHierarchy && go.GetComponent<Canvas>() != null))
            {
                Describe(canvas.transform, 1, text);
            }
            return text.ToString();
        }

        private static void Describe(Transform t, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(t.name);
            var position = t.localPosition;
            text.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0}, {1:0})", position.x, position.y));
            if (t.localScale.x != 1)
            {
                text.Append(string.Format(CultureInfo.InvariantCulture, " scale={0:0.##}", t.localScale.x));
            }
            var euler = t.localEulerAngles;
            var degrees = new[] { euler.x, euler.y, euler.z }.Select(angle => (int)Math.Round(angle) % 360).ToArray();
            if (degrees.Any(angle => angle != 0))
            {
                text.Append($" rot=({string.Join(", ", degrees)})");
            }
            foreach (var component in t.GetComponents<Component>())
            {
                switch (component)
                {
                    case Text label:
                        text.Append($" \"{label.text}\"");
                        break;
                    case Slider slider:
                        text.Append(string.Format(CultureInfo.InvariantCulture, " value={0:0.###}", slider.value));
                        break;
                    case Toggle toggle:
                        text.Append(toggle.isOn ? " on" : " off");
                        break;
                    case UnityEngine.UI.Image image when (image.overrideSprite ?? image.sprite) != null:
                        var sprite = image.overrideSprite ?? image.sprite;
                        text.Append($" image={sprite.rect.width}x{sprite.rect.height}");
                        break;
                    case VideoPlayer video when video.url != null:
                        text.Append(string.Format(CultureInfo.InvariantCulture, " video={0} {1} {2:0.#}s", video.url, video.isPlaying ? "playing" : "stopped", video.time));
                        break;
                    case Animator animator when animator.enabled && animator.clip != null:
                        text.Append(" animating");
                        break;
                    case AudioSource audio when audio.clip != null:
                        text.Append($" audio={audio.clip.name}{(audio.isPlaying ? " playing" : "")}");
                        break;
                }
                if (component is Graphic graphic && graphic.color.a < 1)
                {
                    text.Append(string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", graphic.color.a));
                }
            }
            text.Append('\n');
            foreach (Transform child in t)
            {
                if (child.gameObject.activeSelf)
                {
                    Describe(child, depth + 1, text);
                }
            }
        }
    }
}
