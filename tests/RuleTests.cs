/*
 * Checks, one behaviour per test, the timers, timer pool, settings persistence, REST calls, image
 * cache, loading bar, bundle cache, GUI stack, audio, intro swipes, building info, share panel,
 * drag-aware taps and target warm-up. Each test builds an App in a using block so the harness is
 * disposed even when an assertion throws. Some tests start the server or boot the app; others pass
 * serverUp: false or boot: false to test one component alone. Time moves only through
 * app.Run("wait …") or app.Until, so each result depends on how much waiting comes before it.
 * Async results are read through Await, which lets the App run until the task completes instead of
 * blocking on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using cn.sharesdk.unity3d;
using Fensabex.Application.Common;
using Fensabex.Application.Modules.Build;
using Fensabex.Application.Modules.Help;
using Fensabex.Application.Modules.Main;
using Fensabex.Infrastructure;
using TaldeTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Fensabex.Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Lets the App run until the task completes, with a limit of 5, so Result is read only
        /// after completion; a task that never finishes fails with a message instead of hanging the
        /// test.
        /// </summary>
        private static T Await<T>(Task<T> task, App app)
        {
            Assert.True(app.Until(() => task.IsCompleted, 5), "the task did not finish");
            return task.Result;
        }

        [Fact]
        public void TimerHonoursOffsetsStopsAndRepeatCounts()
        {
            using (var app = new App(serverUp: false, boot: false))
            {
                var timer = new GameObject("Timer").AddComponent<Timer>();
                timer.interval = 2;
                timer.repeatCount = 3;
                var ticks = 0;
                var completions = 0;
                timer.onTimer += () => ticks++;
                timer.onTimerComplete += () => completions++;
                // With an interval of 2, a start offset of 5 counts as two whole intervals already
                // passed plus 1 into the third; so one more tick after 1 brings count to 3, which
                // is repeatCount.
                timer.Play(5);
                Assert.Equal(2, timer.count);
                // A total of 1.1 has passed after the next wait, just past the remaining 1, so
                // exactly one tick is seen.
                app.Run("wait 0.9");
                Assert.Equal(0, ticks);
                app.Run("wait 0.2");
                Assert.Equal(1, ticks);
                Assert.True(timer.complete);
                Assert.False(timer.running);
                Assert.Equal(1, completions);
                // Once complete, the timer stays silent, so waiting longer adds no ticks.
                app.Run("wait 3");
                Assert.Equal(1, ticks);

                // A repeatCount of 0 lets the timer keep ticking and never complete, as the final
                // assertion shows.
                timer.repeatCount = 0;
                timer.Reset();
                timer.Play();
                // Wait 3 gives one tick at 2 and leaves 1 of progress when Stop is called.
                app.Run("wait 3");
                timer.Stop();
                Assert.Equal(1, timer.count);
                // While stopped, no ticks arrive no matter how long the wait.
                app.Run("wait 5");
                Assert.Equal(2, ticks);
                timer.Play();
                // Play resumes from the 1 kept at Stop, so only 1 more is needed and 1.1 gives the
                // third tick.
                app.Run("wait 1.1");
                Assert.Equal(3, ticks);
                Assert.False(timer.complete);
            }
        }

        [Fact]
        public void TimerServiceLendsOneShotTimersAndReusesReturnedOnes()
        {
            using (var app = new App(serverUp: false, boot: false))
            {
                var service = TimerService.Instance;
                // The borrowed timer fires once; three units of waiting at an interval of 1 still
                // give a single tick.
                var first = service.BorrowTimer(1);
                var ticks = 0;
                first.onTimer += () => ticks++;
                first.Play();
                app.Run("wait 3");
                Assert.Equal(1, ticks);

                // A returned timer is disabled and goes back to the pool for the next borrower.
                service.ReturnTimer(first);
                Assert.False(first.enabled);
                // Reuse hands back the same instance, enabled again with its handlers cleared, so
                // old subscribers never see the new borrower's ticks.
                var again = service.BorrowTimer(0.5f, 2);
                Assert.Same(first, again);
                Assert.True(again.enabled);
                Assert.Null(again.onTimer);
                // The pooled timer is out on loan here, so another borrow must create a new timer.
                Assert.NotSame(first, service.BorrowTimer(1));

                service.ReturnTimer(again);
                // A second return of the same timer logs a warning and does not add the timer
                // again, so the first borrow below gets it and the second does not.
                service.ReturnTimer(again);
                Assert.Contains("同一个Timer被多次退还", app.Output);
                Assert.Same(again, service.BorrowTimer(1));
                Assert.NotSame(again, service.BorrowTimer(1));
            }
        }

        [Fact]
        public void PersistenceAndSettingsKeepOneFilePerTypeWithTheTokenEncoded()
        {
            using (var app = new App(serverUp: false, boot: false))
            {
                var persistence = new PersistenceService();
                persistence.Setup();
                var file = Path.Combine(UnityEngine.Application.persistentDataPath, "UserData", "SettingData.json");
                // Loading with no file on disk still gives a non-null default and does not create
                // the file.
                Assert.NotNull(persistence.Load<SettingData>());
                Assert.False(File.Exists(file));

                var settings = new SettingService { PersistenceService = persistence };
                settings.Setup();
                // Setting Token saves at once, and the file holds the encoded form rather than the
                // plain text, while the getter still returns the plain text.
                settings.Token = "visitor";
                Assert.Contains("\"Token\":\"dmlzaXRvcg==\"", File.ReadAllText(file));
                Assert.Equal("visitor", settings.Token);

                var fresh = new PersistenceService();
                // A new PersistenceService reads the saved file, which shows the value was written
                // to disk.
                Assert.Equal("dmlzaXRvcg==", fresh.Load<SettingData>().Token);
                // A file holding the JSON literal null makes SettingService fall back to an empty
                // Token.
                File.WriteAllText(file, "null");
                var reloaded = new SettingService { PersistenceService = new PersistenceService() };
                reloaded.Setup();
                Assert.Equal("", reloaded.Token);
                // An empty file still gives a SettingData object from Load, with a null Token.
                File.WriteAllText(file, "");
                Assert.Null(new PersistenceService().Load<SettingData>().Token);
            }
        }

        [Fact]
        public void RestServiceSendsQueryAndHeadersAndGivesADefaultResultOnFailure()
        {
            using (var app = new App(boot: false))
            {
                var rest = new GameObject("Rest").AddComponent<RestService>();
                rest.BaseUrl = UrlHelper.GetSeverUrl();
                rest.Jwt = "abc";
                // Query pairs are appended in the order given, and a set Jwt is sent as a Bearer
                // Authorization header.
                var ok = Await(rest.Get<bool>("/NetChecker/Check", new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" }), app);
                Assert.True(ok.Success && ok.Result);
                Assert.Contains("GET /yezizhai/api/NetChecker/Check?a=1&b=2 -> 200 (Authorization: Bearer abc)", app.Output);

                // With Jwt null, no Authorization header is sent.
                rest.Jwt = null;
                // GetById puts the id in an Id query parameter; a 404 gives Success false with a
                // default Result and logs the HTTP code instead of throwing.
                var missing = Await(rest.GetById<string>("/services/app/Nothing/Get", 5), app);
                Assert.False(missing.Success);
                Assert.Null(missing.Result);
                Assert.Contains("/services/app/Nothing/Get?Id=5 -> 404 (no Authorization)", app.Output);
                Assert.Contains("HttpCode : 404", app.Output);

                rest.BaseUrl = UrlHelper.GetResourceSeverUrl();
                // On the resource server base URL this path fails, so Success is false.
                Assert.False(Await(rest.Get<bool>("Img/coco1.png"), app).Success);

                // With the server stopped, the call still completes with Success false rather than
                // faulting the task.
                app.Server.Stop();
                Assert.False(Await(rest.Get<bool>("/NetChecker/Check"), app).Success);
            }
        }

        [Fact]
        public void ImageCacheFetchesAThumbnailOnceAndSkipsFailures()
        {
            using (var app = new App(boot: false))
            {
                var cache = new GameObject("Cache").AddComponent<ImageCacheService>();
                var texture = Await(cache.LoadTexture2DFromServer("coco1.png"), app);
                Assert.Equal(320, texture.width);
                Assert.Equal(180, texture.height);
                // The second request for the same name returns the cached texture instance, and
                // only one request line for it appears in the output.
                Assert.Same(texture, Await(cache.LoadTexture2DFromServer("coco1.png"), app));
                Assert.Single(app.Output.Split('\n'), l => l.Contains("/Img/coco1.png"));

                // A missing image gives null and logs an error with its full URL; the failure is
                // reported and no texture is returned.
                Assert.Null(Await(cache.LoadTexture2DFromServer("none.png"), app));
                Assert.Contains("Error: URL = http://app-server.example/resources/yezizhai/Img/none.png", app.Output);
            }
        }

        [Fact]
        public void LoadingLabelFollowsTheBarFloorsThePercentAndStopsAtTheRightEnd()
        {
            using (var app = new App(serverUp: false))
            {
                Assert.True(app.Until(() => App.Find("LoadingGui") != null, 3));
                var loading = App.Find("LoadingGui").GetComponent<LoadingGui>();
                var label = App.Find("ProgressNum").transform;
                // The label shows the percent and moves with the bar; 0.25 gives 25% at x = -130.
                loading.Publish(new InitAssetBundlesProgressChangeEvent { Value = 0.25f });
                Assert.Equal("25%", App.Text("ProgressNum"));
                Assert.Equal(-130, label.localPosition.x, 2);
                // 0.999 shows 99%, not 100%, because the percent is floored; the label sits at x =
                // 280.
                loading.Publish(new InitAssetBundlesProgressChangeEvent { Value = 0.999f });
                Assert.Equal("99%", App.Text("ProgressNum"));
                Assert.Equal(280, label.localPosition.x, 2);
                Assert.Null(App.Find("Complete"));
                // Only a value of 1 swaps the progress label for the Complete object.
                loading.Publish(new InitAssetBundlesProgressChangeEvent { Value = 1 });
                Assert.NotNull(App.Find("Complete"));
                Assert.Null(App.Find("ProgressNum"));
            }
        }

        [Fact]
        public void BundlesComeFromTheCacheOnTheSecondStart()
        {
            using (var app = new App())
            {
                Assert.True(app.Until(() => app.Gui<StartGuideGui>() != null, 10));
                // The first start downloads the bundles; the reboot below reports 0 downloaded
                // bytes because they come from the cache.
                Assert.Contains("Load gui is done, True. DownloadBytes: 196608", app.Output);
                StubPlayer.Phone.Boot();
                Assert.True(app.Until(() => app.Gui<StartGuideGui>() != null, 10));
                Assert.Contains("Load gui is done, True. DownloadBytes: 0", app.Output);
            }
        }

        [Fact]
        public void GuiManagerKeepsTheMainMenuAndLoadsAScreenOnce()
        {
            using (var app = App.AtMainMenu())
            {
                var manager = GuiManager.Instance;
                // Back at the main menu leaves the main GUI open; it is never popped.
                manager.Back();
                app.Run("wait 0.5");
                Assert.True(app.Gui<MainGui>().IsOpened);

                // Two opens of the same screen before either finishes: the first gets the GUI, the
                // second gets null, and only one HelpGui is loaded.
                var first = manager.OpenAsync<HelpGui>();
                var second = manager.OpenAsync<HelpGui>();
                var help = Await(first, app);
                Assert.Null(Await(second, app));
                Assert.Single(manager.GetAllLoadedGui().OfType<HelpGui>());
                app.Run("wait 0.5");
                Assert.Same(help, manager.LastLoadedGui);
                help.Hide();
                // Show on an open screen makes it active again after Hide.
                help.Show();
                Assert.True(help.gameObject.activeSelf);
                manager.Back();
                app.Run("wait 0.5");
                // After Back closes the screen, Show no longer activates it, while the main GUI
                // still toggles with Hide and Show.
                Assert.False(help.IsOpened);
                Assert.Same(app.Gui<MainGui>(), manager.LastLoadedGui);

                help.Hide();
                help.Show();
                Assert.False(help.gameObject.activeSelf);
                var main = app.Gui<MainGui>();
                main.Hide();
                Assert.False(main.gameObject.activeSelf);
                main.Show();
                Assert.True(main.gameObject.activeSelf);

                // Releasing a freshly opened screen makes the main GUI the last loaded one again.
                manager.ReleaseGui(Await(manager.OpenAsync<HelpGui>(), app));
                Assert.Same(main, manager.LastLoadedGui);
                manager.OpenBack<HelpGui>();
                Assert.True(app.Until(() => app.Gui<HelpGui>()?.IsOpened == true, 5));
                manager.CloseBack("HelpGui");
                Assert.Same(main, manager.LastLoadedGui);

                // An unknown GUI name faults the task, and a second try faults again rather than
                // hanging on the first failure.
                var missing = manager.OpenAsync("NoSuchGui");
                Assert.True(app.Until(() => missing.IsFaulted, 5));
                var again = manager.OpenAsync("NoSuchGui");
                Assert.True(app.Until(() => again.IsFaulted, 5));
            }
        }

        [Fact]
        public void AssetsThatCannotBeHadFinishTheirLoadWithNothing()
        {
            using (var app = new App(serverUp: false, boot: false))
            {
                var resources = new GameObject("Resources").AddComponent<ResourceService>();
                // An asset that cannot be loaded still completes its task, with null.
                Assert.Null(Await(resources.LoadAudioClipAsync("Girls"), app));
            }
        }

        [Fact]
        public void AudioCallsBackAtTheClipsEndButNotWhenPaused()
        {
            using (var app = new App(serverUp: false, boot: false))
            {
                var audio = new GameObject("Audio", typeof(AudioSource)).AddComponent<AudioHelper>();
                var ends = 0;
                // The clip is 22050 samples at 22050 Hz, one unit long: 0.5 plays, the pause holds
                // for 1 with no end callback, then the remaining 0.5 finishes within the last
                // wait.
                audio.Play(AudioClip.Create("Clip", 22050, 1, 22050, false), () => ends++);
                app.Run("wait 0.5");
                audio.Pause();
                app.Run("wait 1");
                Assert.Equal(0, ends);
                audio.PlayAtferPause(() => ends++);
                app.Run("wait 1");
                Assert.Equal(1, ends);
            }
        }

        [Fact]
        public void IntroTakesOnlyLongLevelSwipesAndStopsAtBothEnds()
        {
            using (var app = new App())
            {
                Assert.True(app.Until(() => app.Gui<StartGuideGui>()?.IsOpened == true, 10));
                // Each swipe is a mouse down and up at a horizontal offset dx and vertical offset
                // dy, followed by time for the intro to react.
                void Swipe(float dx, float dy)
                {
                    Engine.PendingGuiEvents.Enqueue(new UnityEngine.Event { type = EventType.MouseDown, mousePosition = new Vector2(400, 600) });
                    Engine.PendingGuiEvents.Enqueue(new UnityEngine.Event { type = EventType.MouseUp, mousePosition = new Vector2(400 + dx, 600 + dy) });
                    app.Run("wait 1");
                }
                // A short swipe of 60, a steep one of 100 across and 130 up, and a backward swipe
                // on the first frame all leave Frame0 in place.
                Swipe(-60, 0);
                Swipe(-100, 130);
                Swipe(100, 0);
                Assert.NotNull(App.Find("Frame0"));
                // A swipe with equal horizontal and vertical travel is ignored too, so the next
                // two level swipes go from Frame0 to Frame2.
                Swipe(-100, 100);
                Swipe(-100, 0);
                Swipe(-100, 0);
                Assert.NotNull(App.Find("Frame2"));
                Assert.Equal(50, App.Find("CurrentBar").transform.localPosition.x, 1);
                // Swiping back from Frame2 shows Frame1, removes Frame2 and shows NextBtn.
                Swipe(100, 0);
                Assert.NotNull(App.Find("Frame1"));
                Assert.Null(App.Find("Frame2"));
                Assert.NotNull(App.Find("NextBtn"));
            }
        }

        [Fact]
        public void BuildingInfoFitsEachBuildingAndIsEmptyForOthers()
        {
            using (var app = App.AtMainMenu())
            {
                app.Run("click BuildBtn", "wait 0.5");
                var build = app.Gui<BuildGui>();
                // Building 2 fills all six label and value fields with its own name, height and
                // area.
                build.BuildInfo(2);
                Assert.Equal(new[] { "建筑名称:", "红色书屋", "建筑高度:", "5米", "建筑面积:", "66.3平方米" }, new[] { "Title", "TitleTxt", "Height", "HeightTxt", "Area", "AreaTxt" }.Select(App.Text));
                // Building 0 uses a different label in the Area slot and its own height.
                build.BuildInfo(0);
                Assert.Equal("建筑主题:", App.Text("Area"));
                Assert.Equal("9.23米", App.Text("HeightTxt"));
                // A building with no entry leaves the fields empty.
                build.BuildInfo(3);
                Assert.All(new[] { "Title", "TitleTxt", "AreaTxt" }.Select(App.Text), Assert.Empty);
            }
        }

        [Fact]
        public void SharePanelBuildsTheContentFromItsArgsAndShowsTheChosenPlatforms()
        {
            using (var app = App.AtMainMenu())
            {
                var share = Await(GuiManager.Instance.CreateUIGameObject<ThirdShareGui>(App.Find("Overlay").transform), app);
                // Only the buttons for the chosen platforms appear, and in a fixed order, so QQ
                // and WeChat give ShareWX then ShareQQ.
                share.SetPlatformType(new List<PlatformType> { PlatformType.QQ, PlatformType.WeChat });
                Assert.Equal(new[] { "ShareWX", "ShareQQ" }, new[] { "ShareWX", "ShareQQ", "ShareWEIBO", "ShareQZone", "ShareMoments" }.Where(n => App.Find(n) != null));

                // With these args, InitData with no platform shows the Center chooser, and
                // PlayShare sends no share.
                share.SetCommonArgs(4, "text", "", "http://u.example");
                share.InitData();
                Assert.NotNull(App.Find("Center"));
                share.PlayShare();
                app.Run("wait 0.2");
                Assert.DoesNotContain("[share]", app.Output);

                share.SetCommonArgs(1, "hi", "title");
                share.SetImage(2, "/tmp/a.png");
                // With a platform passed to InitData, Center is hidden, PlayShare sends the
                // content built from the args to that platform, and then the panel is destroyed.
                share.InitData(PlatformType.SinaWeibo);
                Assert.Null(App.Find("Center"));
                share.PlayShare();
                app.Run("wait 0.2");
                Assert.Contains("[share] SinaWeibo: {\"contentType\":2,\"shareType\":2,\"imagePath\":\"/tmp/a.png\"}\n", app.Output);
                Assert.Null(App.Find("ThirdShareGui(Clone)"));

                // The panel is gone, so a new one is created; InitData with no argument takes the
                // platform from ShareService.Instance.
                share = Await(GuiManager.Instance.CreateUIGameObject<ThirdShareGui>(App.Find("Overlay").transform), app);
                ShareService.Instance.PlatformType = PlatformType.QQ;
                share.SetImage(2, "/tmp/b.png");
                share.InitData();
                share.PlayShare();
                app.Run("wait 0.2");
                Assert.Contains("[share] QQ: {\"contentType\":2,\"shareType\":2,\"imagePath\":\"/tmp/b.png\"}\n", app.Output);
            }
        }

        [Fact]
        public void TapsAreIgnoredWhileTheListIsDragged()
        {
            using (new App(serverUp: false, boot: false))
            {
                var list = new GameObject("List", typeof(ScrollRect));
                var item = new GameObject("Item");
                item.transform.SetParent(list.transform);
                var taps = 0;
                var listener = EventTriggerListener.Get(item);
                listener.OnClick += o => taps++;
                // The listener finds the ScrollRect on the item's parent.
                Assert.Same(list.GetComponent<ScrollRect>(), listener.ScrollRect);
                // Between begin drag and end drag a click is dropped, so a tap is counted only
                // after the drag ends.
                listener.OnBeginDrag(new PointerEventData());
                listener.OnPointerClick(new PointerEventData());
                Assert.Equal(0, taps);
                listener.OnEndDrag(new PointerEventData());
                listener.OnPointerClick(new PointerEventData());
                Assert.Equal(1, taps);
            }
        }

        [Fact]
        public void TargetsIgnoreTheCameraDuringTheWarmUp()
        {
            using (var app = App.AtMainMenu())
            {
                // During the warm-up after ARGuideBtn, seeing and then losing the target changes
                // nothing, so the object stays findable.
                app.Run("click ARGuideBtn", "wait 0.3", "see yezizhai1", "lose yezizhai1");
                Assert.NotNull(App.Find("yezizhai1"));
                // After the warm-up, the same see and lose pair takes effect and the object can no
                // longer be found.
                app.Run("wait 1", "see yezizhai1", "lose yezizhai1");
                Assert.Null(App.Find("yezizhai1"));
            }
        }
    }
}
