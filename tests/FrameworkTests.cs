using System.Collections.Generic;
using System.IO;
using Framework;
using Framework.PoolSystem;
using UnityEngine;
using VelbeRa.EventSystem.Events;
using VelbeRa.EventSystem.Listeners;
using VelbeRa.EventSystem.Structs;
using VelbeRa.EventSystem.UnityEvents;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a freshly reset engine.
    /// </summary>
    public FrameworkTests() => Engine.Reset();

    public class Spawnable : MonoBehaviour, IPoolable
    {
        public int spawns;
        public void Deactivate() { }
        public void OnPoolableObjectSpawn() => spawns++;
    }

    /// <summary>
    /// The object stays inactive until GameEvent and the response are set, so the listener is only
    /// enabled once both exist.
    /// </summary>
    static L Listener<L, E, U, T>(E gameEvent, List<T> heard) where L : BaseGameEventListener<T, E, U> where E : BaseGameEvent<T> where U : UnityEngine.Events.UnityEvent<T>, new()
    {
        var go = new GameObject();
        go.SetActive(false);
        var listener = go.AddComponent<L>();
        listener.GameEvent = gameEvent;
        listener.UnityEventResponse = new U();
        listener.UnityEventResponse.AddListener(heard.Add);
        go.SetActive(true);
        return listener;
    }

    [Fact]
    public void EventsCallTheResponseOfEveryEnabledListener()
    {
        var ints = ScriptableObject.CreateInstance<IntEvent>();
        var heard = new List<int>();
        var first = Listener<IntListener, IntEvent, UnityIntEvent, int>(ints, heard);
        var second = Listener<IntListener, IntEvent, UnityIntEvent, int>(ints, heard);
        // The listeners registered themselves when enabled, and this second registration of first
        // still yields one call per raise.
        ints.RegisterListener(first);
        ints.Raise(7);
        Assert.Equal(new[] { 7, 7 }, heard);
        // A disabled listener stops hearing raises until it is enabled again.
        second.gameObject.SetActive(false);
        ints.Raise(8);
        Assert.Equal(new[] { 7, 7, 8 }, heard);

        second.gameObject.SetActive(true);
        // This response disables its own listener during a raise: 9 still reaches both listeners,
        // and only 10 skips the disabled one.
        second.UnityEventResponse.AddListener(_ => second.enabled = false);
        heard.Clear();
        ints.Raise(9);
        ints.Raise(10);
        Assert.Equal(new[] { 9, 9, 10 }, heard);

        var floats = new List<float>();
        Listener<FloatListener, FloatEvent, UnityFloatEvent, float>(ScriptableObject.CreateInstance<FloatEvent>(), floats).GameEvent.Raise(1.5f);
        Assert.Equal(new[] { 1.5f }, floats);
        var voids = new List<Struct_Void>();
        Listener<VoidListener, VoidEvent, UnityVoidEvent, Struct_Void>(ScriptableObject.CreateInstance<VoidEvent>(), voids).GameEvent.Raise();
        Assert.Single(voids);

        // Toggling a listener that has no GameEvent set must not throw.
        var unset = new GameObject().AddComponent<IntListener>();
        unset.enabled = false;
        unset.enabled = true;
    }

    [Fact]
    public void PoolHandsOutItsInstancesRoundRobin()
    {
        var prefab = new GameObject("Bullet");
        prefab.AddComponent<Spawnable>();
        var pool = new ObjectPooler.Pool().Set("m_PoolName", "bullets").Set("m_Prefab", prefab).Set("m_PoolSize", 2);
        var holder = new GameObject("Pooler");
        // Inactive until m_Pools is assigned, so the pooler starts up with the pool already in
        // place.
        holder.SetActive(false);
        var pooler = holder.AddComponent<ObjectPooler>().Set("m_Pools", new List<ObjectPooler.Pool> { pool });
        holder.SetActive(true);
        Engine.Frame(Host.FrameTime);

        var parent = new GameObject("Parent").transform;
        GameObject a = pooler.SpawnFromPool("bullets", new Vector3(1, 2), parent, Quaternion.Euler(0, 0, 90));
        Assert.True(a.activeSelf);
        Assert.Equal((1f, 2f, 90f), (a.transform.position.x, a.transform.position.y, a.transform.rotation.eulerAngles.z));
        Assert.Same(parent, a.transform.parent);
        Assert.Equal(1, a.GetComponent<Spawnable>().spawns);
        // With a pool size of 2, the second spawn gets the other instance and the third wraps back
        // to a.
        GameObject b = pooler.SpawnFromPool("bullets", Vector3.zero, parent, Quaternion.identity);
        Assert.False(b.GetComponent<Spawnable>() == a.GetComponent<Spawnable>());
        Assert.Same(a, pooler.SpawnFromPool("bullets", Vector3.zero, parent, Quaternion.identity));
        Assert.Equal(2, a.GetComponent<Spawnable>().spawns);

        // The missing-pool message goes to standard error, which is captured here and restored
        // before the assertion.
        var log = new StringWriter();
        TextWriter error = System.Console.Error;
        System.Console.SetError(log);
        Assert.Null(pooler.SpawnFromPool("rockets", Vector3.zero, parent, Quaternion.identity));
        System.Console.SetError(error);
        Assert.Contains("Pool with tag rockets does not exist", log.ToString());
    }

    [Fact]
    public void SingletonKeepsTheFirstAndDropsOnlyTheLaterComponent()
    {
        // The first ObjectPooler becomes the instance, and a later one removes only its own
        // component, not its GameObject.
        var first = new GameObject().AddComponent<ObjectPooler>();
        var later = new GameObject();
        later.AddComponent<ObjectPooler>();
        Assert.Same(first, ObjectPooler.instance);
        Assert.Null(later.GetComponent<ObjectPooler>());
        Assert.False(later == null);
    }

    [Fact]
    public void AnimationEventHelperCallsItsSubscribers()
    {
        var helper = new GameObject().AddComponent<AnimationEventHelper>();
        // Invoking with no subscribers must not throw.
        helper.InvokeOnAnimationFinished();
        int calls = 0;
        helper.onAnimationFinished += () => calls++;
        helper.InvokeOnAnimationFinished();
        Assert.Equal(1, calls);
    }
}
