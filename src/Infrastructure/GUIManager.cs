/*
 * Loads, opens, closes, refreshes and destroys UI screens keyed by name, normally the BaseGui type
 * name, and parents each one under the Normal or Overlay child chosen by its layer. OpenAsync
 * loads a screen once through ResourceService and reuses it after that. A per-name loading list
 * drops repeat opens while one is in flight. The static singleLoadedGui list works as a stack of
 * opened screens: Back closes its top entry, and Close and ReleaseGui remove entries. KernelLoaded
 * must run before any open, because it sets Instance, the layer parents and the resource service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using uFrame.IOC;
using uFrame.Kernel;
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class GuiManager : uFrameComponent
    {
        [Inject] public ResourceService ResourceService;

        public static GuiManager Instance { get; private set; }

        /// <summary>
        /// Returns the entry most recently added to singleLoadedGui, or null when the list is
        /// empty.
        /// </summary>
        public BaseGui LastLoadedGui
        {
            get
            {
                if (singleLoadedGui != null && singleLoadedGui.Count > 0)
                {
                    return singleLoadedGui[singleLoadedGui.Count - 1];
                }
                else
                {
                    return null;
                }
            }
        }

        private readonly Dictionary<UILayer, Transform> _belongLayerTransforms = new Dictionary<UILayer, Transform>();
        /// <summary>
        /// Screens stay here after they are closed and leave only through ReleaseGui or
        /// ReleaseAllGui.
        /// </summary>
        private readonly Dictionary<string, BaseGui> _loadedGui = new Dictionary<string, BaseGui>();
        /// <summary>
        /// Names whose OpenAsync is in progress.
        /// </summary>
        private readonly List<string> _loadingdGui = new List<string>();

        public static List<BaseGui> singleLoadedGui = new List<BaseGui>();//测试功能，判断弹窗是单个还是往上叠加

        /// <summary>
        /// Caches prefabs for CreateUIGameObject by type name, so each later call only
        /// instantiates.
        /// </summary>
        private readonly Dictionary<string, GameObject> _uiPrefabs = new Dictionary<string, GameObject>(); 

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            Instance = this;
            _belongLayerTransforms.Add(UILayer.BasicUI, transform.Find("Normal"));
            _belongLayerTransforms.Add(UILayer.OverlayUI, transform.Find("Overlay"));
            // ResourceService is resolved here from the kernel container, replacing the injected
            // value.
            ResourceService = uFrameKernel.Container.Resolve<ResourceService>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ReleaseAllGui();
        }
        
        /// <summary>
        /// Makes a new instance on every call. If isFirstOrLastSibling is true the object becomes
        /// the first sibling and draws behind the others; if false it becomes the last and draws on
        /// top. T is read with GetComponent from the root object.
        /// </summary>
        public async Task<T> CreateUIGameObject<T>(Transform parent, bool isFirstOrLastSibling = true)
        {
            var prefabName = typeof(T).Name;
            GameObject uiObj;
            if (!_uiPrefabs.ContainsKey(prefabName))
            {
                var go = await ResourceService.LoadPrefabAsync(prefabName);
                _uiPrefabs[prefabName] = go;
            }
            uiObj = Instantiate(_uiPrefabs[prefabName]);
            uiObj.transform.SetParent(parent, false);
            if (isFirstOrLastSibling)
            {
                uiObj.transform.SetAsFirstSibling();
            }
            else
            {
                uiObj.transform.SetAsLastSibling();
            }
            return uiObj.GetComponent<T>();
        }

        public async Task<BaseGui> OpenAsync(string guiName, params object[] args)
        {
            // A second call for the same name, made while the first is still awaiting, returns
            // null at once instead of loading twice.
            if (_loadingdGui.Contains(guiName))
            {
                return null;
            }
            _loadingdGui.Add(guiName);

            if (_loadedGui.ContainsKey(guiName))
            {
                BaseGui temp = _loadedGui[guiName];
                // An already open screen is left as it is and keeps its previous args.
                if (!temp.IsOpened)
                {
                    temp.SetArgsStart(args);
                    temp.SetArgs();
                    temp.Open();
                }
            }
            else
            {
                // A screen that fails to load leaves the loading list, so a later open tries again.
                try
                {
                    var task = ResourceService.LoadGuiAsync(guiName);
                    GameObject prefab = await task;

                    // The loaded object is used as the screen itself. Renaming it to guiName lets
                    // ReleaseGui, which removes by gui.name, find the same key.
                    prefab.name = guiName;
                    BaseGui temp = prefab.GetComponent<BaseGui>();
                    _loadedGui[guiName] = temp;

                    // An exception here, such as from a layer with no parent entry, goes to the
                    // catch, which clears the in-flight mark.
                    prefab.transform.SetParent(_belongLayerTransforms[temp.BelongLayer], false);
                    temp.Init();
                    temp.SetArgsStart(args);
                    temp.SetArgs();
                    temp.Open();
                }
                catch
                {
                    _loadingdGui.Remove(guiName);
                    throw;
                }
            }
            // Clears the in-flight mark on both the reuse path and the load path.
            if (_loadingdGui.Contains(guiName))
            {
                _loadingdGui.Remove(guiName);
            }
            // A screen is appended only once, so reopening a screen that is still listed keeps its
            // old position.
            if (!singleLoadedGui.Contains(_loadedGui[guiName]))
            {
                singleLoadedGui.Add(_loadedGui[guiName]); 
            }
            return _loadedGui[guiName];
        }

        public async Task<T> OpenAsync<T>(params object[] args) where T : BaseGui
        {
            // A blocked concurrent open yields null, which casts to a null T.
            return (T)(await OpenAsync(typeof(T).Name, args));
        }

        public void Open<T>(params object[] args) where T:BaseGui
        {
            // The task is not awaited, so this returns before the screen opens.
            OpenAsync<T>(args);
        }

        private List<BackLoadedGui> _backLoadedGui = new List<BackLoadedGui>();

        /// <summary>
        /// 记录当前已加载界面的打开状态后打开该界面，关闭时恢复这些界面的状态
        /// </summary>
        public void OpenBack<T>(params object[] args) where T:BaseGui
        {
            // Each call replaces the previous snapshot, and only BaseGui children of Normal are
            // recorded. Example: with A open and B closed, OpenBack<C> records (A, true) and (B,
            // false). CloseBack(C) then closes C, reopens A and closes B.
            _backLoadedGui = new List<BackLoadedGui>();
            Transform normal = transform.Find("Normal");
            for (int i = 0; i < normal.childCount; ++i)
            {
                BaseGui temp = normal.GetChild(i).GetComponent<BaseGui>();
                if (temp==null)
                {
                    continue;
                }
                _backLoadedGui.Add(new BackLoadedGui(temp, temp.IsOpened));
            }
            OpenAsync<T>(args);
        }

        public void CloseBack(string guiName)
        {
            BaseGui temp = GetGui(guiName);
            if (temp == null)
            {
                return;
            }
            CloseBack(temp);
        }

        /// <summary>
        /// Reapplies the open state recorded by the last OpenBack. The closed screen leaves
        /// singleLoadedGui, as it does in Close.
        /// </summary>
        public void CloseBack(BaseGui gui)
        {
            if (gui.IsOpened)
            {
                singleLoadedGui.Remove(gui);
                gui.Close();
            }

            // Replays every recorded state. These Open and Close calls bypass singleLoadedGui, so
            // the stack is not updated for them.
            for (int i = 0; i < _backLoadedGui.Count; ++i)
            {
                if (_backLoadedGui[i].isOpen)
                {
                    _backLoadedGui[i].basegui.Open();
                }
                else
                {
                    _backLoadedGui[i].basegui.Close();
                }
            }
        }

        public void Close(string guiName)
        {
            BaseGui temp = GetGui(guiName);
            if (temp == null)
            {
                return;
            }
            Close(temp);
        }

        public void Close(BaseGui gui)
        {
            if (gui.IsOpened)
            {
                if (singleLoadedGui.Contains(gui)) 
                {
                    singleLoadedGui.Remove(gui);
                }
                gui.Close();
            }
        }

        public void Back()
        {
            // Leaves the list alone when it is empty or when its top entry is MainGui, so Back
            // never closes the main screen.
            if (singleLoadedGui != null && singleLoadedGui.Count > 0 && singleLoadedGui[singleLoadedGui.Count - 1] as Application.Modules.Main.MainGui == null)
            {
                Close(singleLoadedGui[singleLoadedGui.Count - 1]);
            }
        }

        public void Refresh(string guiName)
        {
            BaseGui temp = GetGui(guiName);
            if (temp == null)
            {
                return;
            }
            Refresh(temp);
        }

        public void Refresh(BaseGui gui)
        {
            if (gui.IsOpened)
            {
                gui.Refresh();
            }
        }

        public void RefreshOpenGui()
        {
            foreach (KeyValuePair<string,BaseGui> kv in _loadedGui)
            {
                BaseGui temp = kv.Value;
                if (temp.IsOpened)
                {
                    Refresh(temp);
                }
            }
        }

        public BaseGui GetGui(string guiName)
        {
            if (_loadedGui.ContainsKey(guiName))
            {
                return _loadedGui[guiName];
            }
            return null;
        }

        public void ReleaseGui(string guiName)
        {
            BaseGui temp = GetGui(guiName);
            if (temp == null)
            {
                return;
            }
            ReleaseGui(temp);
        }

        public void ReleaseGui(BaseGui gui)
        {
            gui.Cleanup();
            // The screen leaves both lookups at once, so a later OpenAsync with the same name
            // loads a fresh copy.
            _loadedGui.Remove(gui.name);
            singleLoadedGui.Remove(gui);
            Destroy(gui.gameObject);
        }

        public void ReleaseAllGui()
        {
            // Entries are not removed inside the loop, because changing the dictionary while
            // enumerating it throws. It is cleared after the loop instead.
            foreach (KeyValuePair<string,BaseGui> kv in _loadedGui)
            {
                kv.Value.Close();
                kv.Value.Cleanup();
                singleLoadedGui.Remove(kv.Value);
                Destroy(kv.Value.gameObject);
            }
            _loadedGui.Clear();
        }

        public IEnumerable<BaseGui> GetAllLoadedGui()
        {
            // Returns the dictionary's live value collection, so later opens and releases show
            // through it.
            return _loadedGui.Values;
        }
    }
}
