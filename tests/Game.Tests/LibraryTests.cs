/*
 * Covers the shared helper library: transform, layer and component helpers, geometry and time
 * formatting, OrientedPoint, JSON settings, EventManager, Singleton, UserPrefs and game-record
 * encoding with its storage in prefs and files. Log gathers Debug output during one action, and
 * Record supplies a GameRecord whose values carry more precision than the encoding keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaltaLia;
using Gyro;
using UnityEngine;
using Xunit;
using static CaltaLia.GeometryUtils;
using static CaltaLia.TimeUtils;
using static CaltaLia.Utils;
using static EventManager;
using static Gyro.GameRecordsHandler;
using static UserPrefs;
using static Xunit.Assert;

namespace Game.Tests;

/// <summary>
/// Its required Camera is what keeps the Camera from being destroyed while this component remains.
/// </summary>
[RequireComponent(typeof(Camera))]
public class NeedsCamera : MonoBehaviour { }

public class Unique : Singleton<Unique> { }

public class LibraryTests : WorldTest
{
    /// <summary>
    /// Compares vectors within 1e-3, which allows for float error in transform and rotation math.
    /// </summary>
    static void Near(Vector3 a, Vector3 b) => True((a - b).magnitude < 1e-3f);

    /// <summary>
    /// The handler is removed after the action, so only lines logged during it are returned.
    /// </summary>
    static List<string> Log(Action act)
    {
        var lines = new List<string>();
        Debug.logged += lines.Add;
        act();
        Debug.logged -= lines.Add;
        return lines;
    }

    /// <summary>
    /// Handling, time, positions and angular velocities have extra decimals so the decode test can
    /// show how each is rounded.
    /// </summary>
    static GameRecord Record() => new GameRecord
    {
        sphereModel = GyroSphereModels.Evo, sphereHandling = 1.234567f, gameTimeInSeconds = 12.34567f, positionPrecision = 1,
        positions = { new Vector3(1.26f, -2, 0), Vector3.one }, angularVelocities = { new Vector3(0.1234f, 5, -6.7891f) }, groundNormals = { Vector3.up },
    };

    [Fact]
    public void ResetTransformOnAwakeResetsOnceAndRemovesItself()
    {
        var go = new GameObject("moved");
        go.transform.localPosition = new Vector3(1, 2, 3);
        go.transform.localScale = Vector3.one * 2;
        var reset = go.AddComponent<ResetTransformOnAwake>();

        // AddComponent runs Awake at once, so the transform is already reset before any step.
        Assert.Equal(Vector3.zero, go.transform.localPosition);
        Assert.Equal(Vector3.one, go.transform.localScale);
        Engine.Step();
        // One step later the component has removed itself, while its GameObject remains.
        Assert.True(reset == null);
        Assert.True(go != null);
    }

    [Fact]
    public void TestConvertsVersionOnToggle()
    {
        var test = new GameObject("test").AddComponent<Test>();
        test.version = "1.2.3"; test.convert = true;
        Engine.Step();
        // "1.2.3" becomes 1 × 1000000 + 2 × 1000 + 3 = 1002003, and the convert toggle is cleared
        // after the conversion.
        Equal((1002003, false), (test.versionInt, test.convert));
    }

    [Fact]
    public void UtilsRules()
    {
        // A version with only two parts converts to 0.
        Equal(0, ConvertVersionToInt("1.2"));
        LayerMask mask = 1 << 12 | 1;
        True(IsInLayerMask(12, mask) && IsInLayerMask(32, mask) && !IsInLayerMask(8, mask) && IsInLayerMask(31, 1 << 31));
        // TryCast checks the actual type rather than converting: null and a boxed int both fail,
        // while a string cast to string succeeds.
        False(TryCast(null, out string text) || TryCast(1, out long number));
        True(TryCast("a", out text) && text == "a");
        // 11 takes "th", but 21 takes "st".
        Equal("1st 2nd 3rd 11th 21st", string.Join(" ", new[] { 1, 2, 3, 11, 21 }.Select(FormatNumeral)));
        // UnLerp does not clamp: 25 on the range 10–20 gives 1.5.
        Equal((0.5f, 1.5f), (UnLerp(10, 20, 15), UnLerp(10, 20, 25)));
    }

    [Fact]
    public void LayersAndTagsReachEveryChild()
    {
        var root = new GameObject("root");
        var child = new GameObject("child").transform;
        var inner = new GameObject("inner");
        child.SetParent(root.transform); inner.transform.SetParent(child); child.gameObject.SetActive(false);
        // The inactive child and its child are still reached, and layer 8 corresponds to mask 256
        // (1 << 8).
        root.ChangeLayerInChildren_(8);
        True(inner.IsInLayerMask_(256));
        SetLayerWithChildren(root.transform, 9); SetTagWithChildren(root.transform, "Checkpoint");
        Equal((9, "Checkpoint"), (inner.layer, inner.tag));
        var camera = inner.transform.GetOrAddComponent_<Camera>(); root.GetOrAddComponent_<Camera>();
        // With these flags, the search includes the child under the inactive parent and returns
        // only that camera, not the one on the root itself.
        Equal(new[] { camera }, root.GetComponentsInChildren_<Camera>(true, true));
    }

    [Fact]
    public void DestroyAllHonoursRequireComponent()
    {
        var go = new GameObject("all", typeof(NeedsCamera), typeof(Light));
        // The Light can go, but the Camera is held by NeedsCamera's RequireComponent.
        True(go.CanDestroy(typeof(Light)) && !go.CanDestroy(typeof(Camera)));
        DestroyAllComponents(go, true);
        Equal(new Component[] { go.transform }, go.GetComponents<Component>());
        go = new GameObject("kept", typeof(NeedsCamera), typeof(Light));
        // With MonoBehaviours excluded, NeedsCamera stays, so its Camera cannot be destroyed and a
        // "Cannot destroy" line is logged. Only the Light goes, leaving three components after the
        // step.
        Contains(Log(() => DestroyAllComponents(go, false, new[] { typeof(MonoBehaviour) })), l => l.Contains("Cannot destroy"));
        Engine.Step();
        Equal(3, go.GetComponents<Component>().Length);
        // Deferred: the camera's dependant, destroyed first, no longer holds it back.
        go = new GameObject("deferred", typeof(NeedsCamera));
        Empty(Log(() => DestroyAllComponents(go, false)));
        Engine.Step();
        Equal(new Component[] { go.transform }, go.GetComponents<Component>());
    }

    [Fact]
    public void TransformHelpersSetOneValue()
    {
        var parent = new GameObject("parent").transform;
        // The parent is offset and scaled by 2, so world and local setters give different results
        // for the same numbers.
        parent.position = new Vector3(5, 0, 0); parent.localScale = Vector3.one * 2;
        var t = new GameObject("child").transform; t.SetParent(parent);
        t.SetPositionX_(1); t.SetPositionY_(2); t.SetPositionZ_(3); Near(new Vector3(1, 2, 3), t.position);
        t.SetLocalPositionX_(4); t.SetLocalPositionY_(5); t.SetLocalPositionZ_(6); Near(new Vector3(4, 5, 6), t.localPosition);
        t.SetEulerAnglesX_(10); t.SetEulerAnglesY_(20); t.SetLocalEulerAnglesZ_(30); Near(new Vector3(10, 20, 30), t.eulerAngles);
        t.SetLocalScaleX_(1); t.SetLocalScaleY_(2); t.SetLocalScaleZ_(3); Near(new Vector3(1, 2, 3), t.localScale);
        // The unscaled transform ignores the parent's scale of 2, so one unit right lands exactly
        // one unit along t.right.
        Near(t.position + t.right, t.TransformPointUnscaled_(Vector3.right));
        Near(Vector3.one, t.InverseTransformPointUnscaled_(t.TransformPointUnscaled_(Vector3.one)));
        t.Reset_();
        // Reset_ clears the local values, so the world position equals the parent's.
        Equal((parent.position, Quaternion.identity, Vector3.one), (t.position, t.localRotation, t.localScale));
        new GameObject("b").transform.SetParent(parent);
        // DestroyChildren takes effect only after a step, while DestroyImmediateChildren empties
        // the parent at once.
        TransformUtils.DestroyChildren(parent); Engine.Step();
        Equal(0, parent.childCount);
        new GameObject("c").transform.SetParent(parent); new GameObject("d").transform.SetParent(parent);
        TransformUtils.DestroyImmediateChildren(parent);
        Equal(0, parent.childCount);
    }

    [Fact]
    public void RectHelpersKeepTheRect()
    {
        var rt = new GameObject("rect").AddComponent<RectTransform>();
        rt.localScale = new Vector3(2, 3, 1);
        // Each setter changes one axis and keeps the other.
        rt.SetAnchoredPositionY_(8); rt.SetAnchoredPositionX_(9);
        Equal(new Vector2(9, 8), rt.anchoredPosition);
        var corners = new Vector3[4];
        rt.GetWorldCorners(corners);
        RectTransformUtils.SetPivot(rt, Vector2.zero);
        // With a non-unit scale, SetPivot still keeps the rect where it was: its new minimum
        // corner is the old first world corner.
        Near(corners[0], rt.TransformPoint(rt.rect.min));
    }

    [Fact]
    public void RaysAndSpheres()
    {
        var ray = new Ray(Vector3.zero, Vector3.forward * 3);
        // The point is 2 units off the line, even though it lies behind the ray's origin. The
        // ray's length-3 direction does not change the distance.
        Equal(2f, GetDistanceToRay(new Vector3(2, 0, -5), ray), 4);
        float t = -1; var q = Vector3.one;
        // Misses occur for a sphere behind the origin and for one whose centre is 3 units off the
        // ray with radius 1.
        False(IntersectRaySphere(ray, new Vector3(0, 0, -5), 1, ref t, ref q) || IntersectRaySphere(ray, new Vector3(3, 0, 5), 1, ref t, ref q));
        True(IntersectRaySphere(ray, new Vector3(0, 0, 5), 1, ref t, ref q));
        // Centre z 5 with radius 1 is first hit at z 4, so t is 4 and the hit point is (0, 0, 4).
        Near(new Vector3(4, 0, 4), new Vector3(t, q.x, q.z));
        True(IntersectRaySphere(ray, new Vector3(0, 0, 0.5f), 1, ref t, ref q));
        // From inside the sphere, the result is t 0 at the ray origin.
        Equal((0f, Vector3.zero), (t, q));
        var camera = new GameObject("camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var rt = new GameObject("rect").AddComponent<RectTransform>();
        rt.position = new Vector3(2, 0, 10);
        // The camera is at z −10 and the rect 20 units ahead at x 2. At depth 5 the point is at z
        // −5 and x = 2 × 5 / 20 = 0.5.
        Near(new Vector3(0.5f, 0, -5), WorldPositionForRectTransform(rt, camera, 5));
    }

    [Fact]
    public void TimeUtilsFormatsTimesRoundedToHundredths()
    {
        // 3725.499 s is 1 h 2 min 5.499 s, which rounds to 5.50.
        Equal("1:02:05.50", GetTimeString(3725.499f, true, true));
        // 59.999 rounds to 60.00 and carries into the minutes, giving 01:00.00 with no hours
        // shown.
        Equal(("05", "01:00.00"), (GetHundreds(2.05f), GetTimeString(59.999f, false, true)));
    }

    [Fact]
    public void OrientedPointRoundTripAndLerp()
    {
        var a = new OrientedPoint(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
        // A 90° turn about y maps forward onto +x, so (1, 2, 3) + (1, 0, 0) = (2, 2, 3).
        Near(new Vector3(2, 2, 3), a.TransformPoint(Vector3.forward));
        Near(Vector3.one, a.InverseTransformPoint(a.TransformPoint(Vector3.one)));
        var b = OrientedPoint.zero;
        // Lerp clamps t: −1 gives a and 2 gives b.
        Equal((a.position, b.rotation), (OrientedPoint.Lerp(a, b, -1).position, OrientedPoint.Lerp(a, b, 2).rotation));
        var mid = OrientedPoint.Lerp(a, b, 0.5f);
        Near(new Vector3(0.5f, 1, 1.5f), mid.position);
        // Halfway between 90° and 0°, the rotation is 45° from b, within 2°.
        Equal(45f, Quaternion.Angle(mid.rotation, b.rotation), 2);
    }

    [Fact]
    public void JsonSettingsSaveThenLoad()
    {
        // Load reads through Resources, which takes a rooted path as it is: the file stays in the test's data folder.
        string folder = Directory.CreateDirectory(dataPath + "/Settings/").FullName;
        JsonSettingsManager.Save("{}", "libraryTest", folder);
        Equal("{}", JsonSettingsManager.Load("libraryTest", folder));
    }

    [Fact]
    public void EventManagerReachesSubscribers()
    {
        string got = "";
        SimpleEventHandler onWorld = () => got += "w";
        TestHandler onTest = (x, y) => got += x + y;
        OnWorldUpdated += onWorld; OnTest += onTest;
        FireWorldUpdated(); FireTest("a", "b");
        OnWorldUpdated -= onWorld; OnTest -= onTest;
        FireWorldUpdated(); FireTest("a", "b");
        // Once unsubscribed, the second pair of fires adds nothing, so only "wab" is recorded.
        Equal("wab", got);
    }

    [Fact]
    public void SingletonLookup()
    {
        var first = new GameObject("first").AddComponent<Unique>();
        Same(first, Unique.Instance);
        var second = new GameObject("second").AddComponent<Unique>();
        first.gameObject.SetActive(false);
        // Instance keeps returning the first object even after it is made inactive.
        Same(first, Unique.Instance);
        GameObject.DestroyImmediate(first);
        Same(second, Unique.Instance);
        GameObject.DestroyImmediate(second);
        // Once both are destroyed, Instance returns null and logs that the type is needed.
        Contains(Log(() => Null(Unique.Instance)), l => l.Contains("'Game.Tests.Unique' is needed"));
    }

    [Fact]
    public void ScreenShotRemovesItself()
    {
        var shot = new GameObject("shot").AddComponent<ScreenShotMultiRes>();
        Engine.Step();
        // One step is enough for the component to destroy its own GameObject.
        True(shot.gameObject == null);
    }

    [Fact]
    public void UserPrefsDefaultsAndFile()
    {
        // Missing keys give −1 for int and float, the supplied default for bool, and the default
        // DateTime.
        Equal((-1, -1f, true, default(DateTime)), (GetInt("i"), GetFloat("f"), GetBool("b", true), GetDate("d")));
        var date = new DateTime(2024, 2, 3, 4, 5, 6);
        SetBool("b", false); SetInt("i", 7); SetDate("d", date);
        SetVector3("v", new Vector3(1.5f, -2, 3)); SetString("bad", "1|x|3");
        // Values read after Engine.Reset come only from what Save wrote.
        Save(); Engine.Reset();
        // The int 7 stored under "i" reads back as true through GetBool.
        Equal((false, true, date), (GetBool("b", true), GetBool("i"), GetDate("d")));
        Equal(new Vector3(1.5f, -2, 3), GetVector3("v"));
        // A stored string that does not parse as a vector yields the given default.
        Equal(Vector3.one, GetVector3("bad", Vector3.one));
    }

    [Fact]
    public void UserPrefsInitVersionCheck()
    {
        Init();
        // The first Init with no stored version counts as a new install.
        True(isNewInstall);
        Save(); Engine.Reset(); Init();
        Equal((false, false, "1.0.0"), (isNewInstall, isNewVersion, previousAppVersion));
        SetString("appVersion", "0.9.0"); Init();
        // A stored older version makes Init report a new version and keep the old one as
        // previousAppVersion.
        Equal((false, true, "0.9.0"), (isNewInstall, isNewVersion, previousAppVersion));
    }

    [Fact]
    public void GameRecordEncodeDecode()
    {
        var back = new GameRecord(Record().EncodeAsByteArray_UNUSED());
        // Decoding rounds handling to 5 decimals (1.23457), time to 3 (12.346) and positions to
        // positionPrecision decimals (1.26 becomes 1.3).
        Equal((true, GyroSphereModels.Evo, 1.23457f, 12.346f, 1), (back.isValid, back.sphereModel, back.sphereHandling, back.gameTimeInSeconds, back.positionPrecision));
        Equal(new[] { new Vector3(1.3f, -2, 0), Vector3.one }, back.positions);
        Equal((new Vector3(0.123f, 5, -6.789f), Vector3.up), (back.angularVelocities[0], back.groundNormals[0]));
        // A string with an unparsable field decodes as invalid.
        False(new GameRecord("1#2#x").isValid);
        back.groundNormals.Clear();
        back = new GameRecord(back.Encode());
        // An empty ground-normal list still encodes and decodes to a valid record.
        True(back.isValid && back.positions.Count == 2 && back.groundNormals.Count == 0);
    }

    [Fact]
    public void RecordsHandlerPrefsAndFiles()
    {
        // The record is kept in prefs under level 1 and survives a reset once saved, while level 2
        // has none.
        SaveGameRecord(1, Record().Encode()); Save(); Engine.Reset();
        Equal(12.346f, LoadGameRecord(1).gameTimeInSeconds);
        Null(LoadGameRecord(2));
        True(SaveToFile(Record(), "run"));
        // Files are written under the data path's Temp/Recordings folder, using the name given.
        True(File.Exists(dataPath + "/Temp/Recordings/run"));
        Equal(12.346f, LoadFromFile("run").gameTimeInSeconds);
        True(DeleteGameRecordFile("run"));
        Null(LoadFromFile("run"));
    }
}
