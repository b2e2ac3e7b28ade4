// Tests of the engine stand-in's behaviour that the game's jobs rest on (lifecycle, coroutines, Invoke, Instantiate).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine (and the game's statics) is one world per process: test classes must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngWaiter : MonoBehaviour
{
    public List<string> log = new List<string>();
    public IEnumerator Wait(float s) { log.Add("begin"); yield return new WaitForSeconds(s); log.Add("waited " + Time.time.ToString("0.00")); }
    public IEnumerator Frames() { yield return null; log.Add("frame " + Time.frameCount); yield return 1; log.Add("frame " + Time.frameCount); }
    public IEnumerator Outer() { yield return StartCoroutine(Wait(0.5f)); log.Add("outer"); }
    void Ping() { log.Add("ping " + Time.frameCount); }
}

public class EngOrder : MonoBehaviour
{
    public static List<string> log = new List<string>();
    public EngOrder other;
    public bool ready;
    void Awake() { ready = true; log.Add("awake " + name); }
    void Start() { log.Add("start " + name + " sees " + (other != null && other.ready)); }
}

public class EngTile : MonoBehaviour
{
    public Renderer face;
    public GameObject glow;
    public Transform outside;
    public Renderer[] parts;
}

public class EngineTests
{
    static EngWaiter NewWaiter()
    {
        EngineHost.Reset();
        return new GameObject("w").AddComponent<EngWaiter>();
    }

    [Fact]
    public void WaitForSecondsResumesOnTimeAndNullWaitsOneFrame()
    {
        EngWaiter w = NewWaiter();
        w.StartCoroutine(w.Wait(1f));
        w.StartCoroutine(w.Frames());
        Assert.Equal(new[] { "begin" }, w.log);
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "begin", "frame 1" }, w.log);
        EngineHost.Step(0.1f);
        Assert.Equal("frame 2", w.log[2]);
        for (int i = 0; i < 7; i++) EngineHost.Step(0.1f);
        Assert.Equal(3, w.log.Count);
        EngineHost.Step(0.1f);
        Assert.Equal("waited 1.00", w.log[3]);
    }

    [Fact]
    public void NestedCoroutineIsAwaited()
    {
        EngWaiter w = NewWaiter();
        w.StartCoroutine(w.Outer());
        EngineHost.Run(0.4f);
        Assert.DoesNotContain("outer", w.log);
        EngineHost.Run(0.3f);
        Assert.Contains("outer", w.log);
    }

    [Fact]
    public void DeactivationStopsCoroutinesAndInactiveObjectsRefuseThem()
    {
        EngWaiter w = NewWaiter();
        w.StartCoroutine(w.Wait(0.2f));
        w.gameObject.SetActiveRecursively(false);
        int errors = EngineHost.ErrorCount;
        Assert.Null(w.StartCoroutine(w.Wait(0.1f)));
        Assert.Equal(errors + 1, EngineHost.ErrorCount);
        w.gameObject.SetActive(true);
        EngineHost.Run(1f);
        Assert.Equal(new[] { "begin" }, w.log);
    }

    [Fact]
    public void InvokeRepeatingAndCancelInvoke()
    {
        EngWaiter w = NewWaiter();
        w.Invoke("Ping", 0.25f);
        EngineHost.Run(0.2f);
        Assert.Empty(w.log);
        EngineHost.Run(0.1f);
        Assert.Single(w.log);
        Assert.False(w.IsInvoking("Ping"));
        w.log.Clear();
        w.InvokeRepeating("Ping", 0f, 0.5f);
        EngineHost.Run(1.1f, 0.1f);
        Assert.Equal(3, w.log.Count);
        w.CancelInvoke("Ping");
        EngineHost.Run(1f);
        Assert.Equal(3, w.log.Count);
        Assert.False(w.IsInvoking("Ping"));
    }

    [Fact]
    public void SceneLoadAwakesEveryoneBeforeAnyStart()
    {
        EngineHost.Reset();
        EngOrder.log.Clear();
        EngineHost.BeginScene();
        EngOrder a = new GameObject("a").AddComponent<EngOrder>();
        EngOrder b = new GameObject("b").AddComponent<EngOrder>();
        GameObject hidden = new GameObject("hidden");
        hidden.SetActive(false);
        hidden.AddComponent<EngOrder>();
        a.other = b;
        Assert.Empty(EngOrder.log);
        EngineHost.EndScene();
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal(new[] { "awake a", "awake b", "start a sees True", "start b sees False" }, EngOrder.log);
        hidden.SetActive(true);
        Assert.Equal("awake hidden", EngOrder.log[4]);
    }

    [Fact]
    public void InstantiateRemapsReferencesIntoTheClone()
    {
        EngineHost.Reset();
        GameObject world = new GameObject("world");
        GameObject prefab = EngineHost.Prefab("tile");
        GameObject face = new GameObject("face");
        face.transform.parent = prefab.transform;
        GameObject glow = new GameObject("glow");
        glow.transform.parent = prefab.transform;
        EngTile t = prefab.AddComponent<EngTile>();
        t.face = face.AddComponent<Renderer>();
        t.face.material.mainTexture = new Texture2D(1, 1) { name = "back" };
        t.glow = glow;
        t.outside = world.transform;
        t.parts = new[] { t.face };

        var c1 = (GameObject)Object.Instantiate(prefab);
        var c2 = (GameObject)Object.Instantiate(prefab);
        EngTile k = c1.GetComponent<EngTile>();
        Assert.Equal("tile(Clone)", c1.name);
        Assert.Same(c1.transform.FindChild("face").GetComponent<Renderer>(), k.face);
        Assert.Same(c1.transform.FindChild("glow").gameObject, k.glow);
        Assert.Same(k.face, k.parts[0]);
        Assert.Same(world.transform, k.outside);
        Assert.True(c1.activeInHierarchy);
        Assert.Contains(c1, EngineHost.Roots);
        Assert.DoesNotContain(prefab, EngineHost.Roots);
        k.face.material.mainTexture = new Texture2D(1, 1) { name = "12" };
        Assert.Equal("back", c2.GetComponent<EngTile>().face.material.mainTexture.name);
        Assert.Equal("back", t.face.material.mainTexture.name);
    }
}
