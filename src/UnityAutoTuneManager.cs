/*
 * Pulls four tuning values from the Unity AutoTune service and records performance experiments.
 * Start registers default values, initializes AutoTune, fetches remote settings into the private
 * fields through GetSettings, and checks every frame until a PerfRecorder exists. Until the fetch
 * completes, the getters return the field defaults, which match the registered defaults.
 * BeginExperiment and EndExperiment wrap the recorder and allow only one experiment at a time.
 */
using Unity.AutoTune;
using Unity.Performance;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class UnityAutoTuneManager : MonoBehaviour
{
    public static UnityAutoTuneManager Instance;
    private PerfRecorder perfRecorder;
    private bool isExperimentActive;

    private int carrotParticleSystemRate = 209; // default of 209 so that there seems to be about 1 particle per carrot in the stream, when the max carrot trajectory speed is reached
    public int CarrotParticleSystemRate { get { return carrotParticleSystemRate; } }

    private int numVertsOnCorners = 10; // default of 10
    public int NumVertsOnCorners { get { return numVertsOnCorners; } }

    private int waterfallFoamParticleSystemRate = 60; // default of 60
    public int WaterfallFoamParticleSystemRate { get { return waterfallFoamParticleSystemRate; } }

    private int outlineShaderDirections = 8; // default of 8


    void Awake()
    {
        // A second copy is not destroyed and still runs Start, but Instance keeps pointing at the
        // first.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    void Start()
    {
        // These keys must match the ones GetSettings reads.
        Dictionary<string, object> defaultSettings = new Dictionary<string, object>();
        defaultSettings.Add("numVerticesOnCorners", 10);
        defaultSettings.Add("carrotPSRate", 209);
        defaultSettings.Add("foamPSRate", 60);
        defaultSettings.Add("outlineShaderDirections", 8);

        string apiKey = "0.5.2";
        bool logging = true;
        AutoTune.Init(apiKey, logging, defaultSettings, AutoTune.Endpoint.Production);
        AutoTune.Fetch(GetSettings);
        StartCoroutine(GetPerfRecorder_Coroutine());
    }

    // Callback after fetch has completed
    private void GetSettings(Dictionary<string, object> settings, int testGroup)
    {
        // Each value is unboxed with (int), so the fetched dictionary must hold a boxed int under
        // all four keys, or this cast throws.
        carrotParticleSystemRate = (int)settings["carrotPSRate"];
        numVertsOnCorners = (int)settings["numVerticesOnCorners"];
        waterfallFoamParticleSystemRate = (int)settings["foamPSRate"];
        outlineShaderDirections = (int)settings["outlineShaderDirections"];
    }

    private IEnumerator GetPerfRecorder_Coroutine()
    {
        // The assignment inside the predicate stores the recorder as soon as AutoTune returns one,
        // and the coroutine ends then.
        yield return new WaitWhile(() => (perfRecorder = AutoTune.GetPerfRecorder()) == null);
    }

    private IEnumerator FPSTest_Coroutine()
    {
        perfRecorder.BeginExperiment("FPSTest");

        yield return new WaitForSeconds(2f);

        perfRecorder.EndExperiment();
    }

    public void BeginExperiment(string name)
    {
        // Ignored before the recorder arrives or while another experiment is running, so a second
        // begin is dropped, not queued.
        if (perfRecorder != null && !isExperimentActive)
        {
            perfRecorder.BeginExperiment(name);
            isExperimentActive = true;
        }
    }

    public void EndExperiment()
    {
        // Without an active experiment this does nothing, so an unmatched end is ignored.
        if (isExperimentActive)
        {
            perfRecorder.EndExperiment();
            isExperimentActive = false;
        }
    }
}
