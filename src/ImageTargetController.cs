/*
 * Loads an EasyAR image target, either from a local image or prebuilt target data file or as a
 * target handed over by cloud recognition, and moves this GameObject to follow it. Start hides all
 * children and, for the two local types, runs LoadImageTarget. That coroutine reads the file with
 * WWW, copies the bytes into a native Buffer, builds an ImageTarget and hands this controller to
 * ImageTracker.LoadImageTarget; OnDestroy unloads it again. The Tracked setter raises TrackFound
 * or TrackLost on each change. OnFound and OnLost only show or hide the object once isFound is
 * true, which SetFoundTime sets one second after it is called and CloseFound clears.
 */
using System.Collections;
using UnityEngine;
using System;
using Fensabex.Infrastructure;
using easyar;
using Debug = UnityEngine.Debug;
using Target = easyar.Target;
using Buffer = easyar.Buffer;

public class ImageTargetController : MonoBehaviour {
    [HideInInspector]
    public bool Tracked {
        get { return tracked; }
        // Events fire only when the value actually changes, so assigning the same value again
        // raises nothing; both branches read target.name(), so a target must be set before Tracked
        // changes.
        set {
            if(tracked != value) {
                tracked = value;
                if (tracked) {
                    Debug.Log("[EasyAR] TrackFound targtet name: " + target.name());
                    if (TrackFound != null) {
                        TrackFound(transform, target.name());
                    }
                }
                else {
                    Debug.Log("[EasyAR] TrackLost targtet name: " + target.name());
                    if (TrackLost != null) {
                        TrackLost(transform, target.name());
                    }
                }
            }
        }
    }
    private bool tracked;

    public string TargetName;
    public string TargetPath;
    /// <summary>
    /// When null, LoadImageTarget still builds the target but never registers it, and OnDestroy
    /// skips the unload.
    /// </summary>
    public ImageTrackerBehaviour ImageTracker;
    private Target target;
    public TargetType targetType = TargetType.LocalImage;
    /// <summary>
    /// Toggled by SetXFlip and read by OnTracking to mirror the x axis.
    /// </summary>
    private bool xFlip = false;
    /// <summary>
    /// Passed as the scale of a locally built target, overwritten with the cloud target's scale in
    /// SetTargetFromCloud, and multiplied into localScale on every OnTracking call.
    /// </summary>
    public float TargetSize = 1;
    public PathType Type = PathType.StreamingAssets;

    private Image targetImage;//easyar
    private Timer foundTimer;
    /// <summary>
    /// Gate for OnFound and OnLost: false until the timer from SetFoundTime fires, and false again
    /// after CloseFound.
    /// </summary>
    private bool isFound = false;

    public enum TargetType
    {
        LocalImage = 0,
        LocalTargetData = 1,
        Cloud = 2,
    }

    public Target Target()
    {
        return target;
    }

    /// <summary>
    /// Reads the current local scale, so after OnTracking it already includes TargetSize and is
    /// negative while xFlip is set.
    /// </summary>
    public float TargetWidth
    {
        get { return transform.localScale.x; }
    }

    public float TargetHeight
    {
        get { return transform.localScale.y; }
    }

    /// <summary>
    /// Must run before Start for Start to copy the cloud target's name into TargetName; the target
    /// is expected to be an ImageTarget, because scale() is called on the result of the as cast.
    /// </summary>
    public void SetTargetFromCloud(Target target)
    {
        this.target = target;
        targetType = TargetType.Cloud;
        var cloudTarget = target as ImageTarget;
        TargetSize = cloudTarget.scale();
    }

    void Start () {
        // Children stay hidden until OnFound switches them on.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        // Cloud targets are not loaded here, since SetTargetFromCloud has already supplied the
        // target.
        switch(targetType){
            case TargetType.LocalImage:
            case TargetType.LocalTargetData:
                StartCoroutine (LoadImageTarget ());
                break;
            case TargetType.Cloud:
                if (target != null)
                {
                    TargetName = target.name();
                }
                break;
        }
    }

    private IEnumerator LoadImageTarget (){
        string path = TargetPath;
        PathType filePathType = Type;
        if (filePathType == PathType.Absolute) {
            path = Utility.AddFileHeader(path);
            path = "file://" + path;
        } else if (filePathType == PathType.StreamingAssets) {
            path = Utility.AddFileHeader(Application.streamingAssetsPath + "/" + path);
        }
        Debug.Log("[EasyAR]:" + path);
        WWW www = new WWW (path);
        // Yields one frame per pass until the request finishes.
        while (!www.isDone) {
            yield return 0;
        }
        // On a download error the coroutine ends with target still null.
        if (!string.IsNullOrEmpty (www.error)) {
            Debug.LogError (www.error);
            www.Dispose ();
            yield break;
        }
        var bytes = www.bytes;//存储读取到的二进制数组
        Buffer buffer = Buffer.create (bytes.Length);//设置C++用于存储读取到的二进制数组
        var ptr = buffer.data ();
        System.Runtime.InteropServices.Marshal.Copy (bytes, 0, ptr, bytes.Length);//读取出来的数据拷贝到C++
        Optional<ImageTarget> oTarget;
        // Only LocalImage decodes the bytes as a picture; LocalTargetData, the only other type
        // Start sends here, treats them as saved target data.
        if (targetType == TargetType.LocalImage) {
            var image = ImageHelper.decode (buffer);//解码建立图片，以便加载到图片，获得或建立ImageTargetParameters
            if (!image.OnSome) {
                // Throwing ends the coroutine, so nothing below runs and target stays null.
                throw new Exception("decode image file data failed");
            }//加载图片建立ImageTargetParameters
            var param = new ImageTargetParameters();
            param.setImage(image.Value);
            param.setName(TargetName);
            param.setScale(TargetSize);
            param.setUid("");
            param.setMeta("");
            oTarget = ImageTarget.createFromParameters(param);//使用ImageTargetParameters建立ImageTarget
            if (!oTarget.OnSome) {
                throw new Exception("create image target failed from image target parameters");
            }
            // The decoded image, buffer and parameters are released once the target exists; only
            // the target is kept.
            image.Value.Dispose();
            buffer.Dispose();
            param.Dispose();
        } else {//用数据建立ImageTarget
            oTarget = ImageTarget.createFromTargetData(buffer);
            if (!oTarget.OnSome) {
                throw new Exception ("create image target failed from image target target data");
            }
            buffer.Dispose ();
        }
        target = oTarget.Value;
        Destroy (www.texture);
        www.Dispose ();
        if (ImageTracker == null)
        {
            yield break;
        }
        //加载目标到识别图
        ImageTracker.LoadImageTarget (this, delegate (Target _target, bool status) {
            // Only the first image of the loaded target is kept, and it is used solely for the
            // size log.
            targetImage = (_target as ImageTarget).images () [0];
            Debug.Log ("[EasyAR] Targtet name: " + _target.name () + " target runtimeID: " + _target.runtimeID () + " load status: " + status);
            Debug.Log ("[EasyAR] Target size" + targetImage.width () + " " + targetImage.height ());
        });
    }

    public void SetXFlip()
    {
        xFlip = !xFlip;
    }

    /// <summary>
    /// Applies the tracked pose, then mirrors x if flipped, then scales; for example a pose scale
    /// of (1,1,1) with xFlip set and TargetSize 0.5 ends as (-0.5,0.5,0.5).
    /// </summary>
    public void OnTracking(Matrix4x4 pose) {
        Utility.SetMatrixOnTransform(transform, pose);
        if (xFlip)
        {
            Vector3 scale = transform.localScale;
            scale.x = -scale.x;
            transform.localScale = scale;
        }
        transform.localScale = transform.localScale * TargetSize;
    }

    /// <summary>
    /// Does nothing until isFound is true; otherwise hides this object and each child.
    /// </summary>
    public void OnLost(){
        if (!isFound)
        {
            return;
        }
        gameObject.SetActive(false);
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same gate as OnLost; shows this object and each child.
    /// </summary>
    public void OnFound()
    {
        if (!isFound)
        {
            return;
        }
        gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    void OnDestroy() {
        if (ImageTracker != null) {
            //卸载目标
            ImageTracker.UnloadImageTarget(this, delegate(Target target, bool status) {
                Debug.Log("[EasyAR] Targtet name: " + target.name() + " Target runtimeID: " + target.runtimeID() + " load status: " + status);
            });
        }
    }

    /// <summary>
    /// Both receive this transform and the target name, raised from the Tracked setter.
    /// </summary>
    public Action<Transform, string> TrackFound;
    public Action<Transform, string> TrackLost;

    /// <summary>
    /// Clears isFound, then borrows a one-second, single-repeat timer whose tick sets it back to
    /// true, so found and lost calls are ignored during that second.
    /// </summary>
    public void SetFoundTime()
    {
        isFound = false;
        foundTimer = TimerService.Instance.BorrowTimer(1f, 1);
        foundTimer.onTimer += OnFoundTimer;
        foundTimer.Play();
    }

    private void OnFoundTimer()
    {
        isFound = true;
    }

    public void CloseFound()
    {
        isFound = false;
    }
}
