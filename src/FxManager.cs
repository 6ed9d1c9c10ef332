/*
 * Runs scene-wide visual effects from one component that other code reaches through static
 * methods: camera shake, air particle speed and a delayed swap of the visible monument on each
 * lap. Start stores the instance, takes the main camera as the shake target and hands itself to
 * FxMaterialManager. Every static method does nothing until Start has run. Update ticks the
 * material manager each frame and then applies any shake still in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FxManager : MonoBehaviour
{
    [SerializeField]
        internal Color[] fogColors;

    [SerializeField]
        private float shakeDuration = 0.5f;
    [SerializeField]
        private float shakeAmplitude = 20f;
    [SerializeField]
        private float shakeForce = 2.5f;
    [SerializeField]
        private float dashShakeForce = 0.5f;
    [SerializeField]
        internal FxExhaust airParticles;
    [SerializeField]
        internal GameObject shipCamera;
    [SerializeField]
        internal Shader gradingShader;
    [SerializeField]
        internal Shader gradingLinedShader;
    [SerializeField]
        internal Shader gradingSkyShader;
    [SerializeField]
        internal FxGradingRow gradingRow;

    [SerializeField]
    internal GameObject[] monumentRoots = new GameObject[0];

    /// <summary>
    /// The shake methods choose the *Start values, and a, b and c fade from them to zero over
    /// shakeDuration.
    /// </summary>
    private Vector3 a, b, c, aStart, bStart, cStart;
    private float shakeTime;
    private static FxManager instance;

    private void Start()
    {
        instance = this;
        shipCamera = Camera.mainCamera.gameObject;
        FxMaterialManager.Start(this);
    }

    private void Update()
    {
        FxMaterialManager.Update(Time.deltaTime);

        //Screen shake
        float s = (Time.time - shakeTime) / shakeDuration;

        // Shake progress runs from 0 to 1, so with shakeDuration 0.5 a shake 0.25 s old gives 0.5.
        // Once progress reaches 1, the camera is put back at its parent's origin every frame.
        if (s >= 1f)
        {
            shipCamera.transform.localPosition = Vector3.zero;
            return;
        }

        a = Vector3.Lerp(aStart, Vector3.zero, s);
        b = Vector3.Lerp(bStart, Vector3.zero, s);
        c = Vector3.Lerp(cStart, Vector3.zero, s);
        // s is reused as a sawtooth that repeats shakeAmplitude times a second, so the offset
        // snaps back to zero each cycle. Every start value is Vector3.one scaled, so the camera
        // only moves along the (1,1,1) diagonal.
        s = (Time.time * shakeAmplitude) % 1f;
        shipCamera.transform.localPosition = a * s + b * s + c * s;
    }

    private void ChangeMonument(int index)
    {
        if (this.monumentRoots == null || index >= this.monumentRoots.Length)
        {
            return;
        }

        // The swap happens 20 seconds after the call, not at once.
        base.StartCoroutine(this.ChangeMonumentInSeconds(index, 20f));
    }

    private IEnumerator ChangeMonumentInSeconds(int index, float s)
    {
        yield return new WaitForSeconds(s);

        index = Mathf.Clamp(index, 0, this.monumentRoots.Length);

        // All roots are hidden first so that only the chosen one ends up active.
        for (int i = 0; i < this.monumentRoots.Length; i++)
        {
            this.monumentRoots[i].SetActiveRecursively(false);
        }

        this.monumentRoots[index].SetActiveRecursively(true);
    }

    #region accessors

    public static void NewLap(Level pLevel, int lap)
    {
        if (!instance)
        {
            return;
        }

        // The lap number is used directly as the monument index.
        instance.ChangeMonument(lap);
    }

    public static void SetAirParticleSpeed(float speed)
    {
        if (!instance || !instance.airParticles)
        {
            return;
        }

        instance.airParticles.SetSpeed(speed);
    }

    public static void ShakeCamera()
    {
        if (!instance)
        {
            return;
        }

        instance.shakeTime = Time.time;
        // Each call restarts the fade from now. The three random magnitudes lie in 0..shakeForce,
        // so their sum is at most three times shakeForce.
        instance.aStart = Vector3.one * UnityEngine.Random.Range(0f, instance.shakeForce);
        instance.bStart = Vector3.one * UnityEngine.Random.Range(0f, instance.shakeForce);
        instance.cStart = Vector3.one * UnityEngine.Random.Range(0f, instance.shakeForce);
    }
    
    public static void ShakeDashCamera()
    {
        if (!instance)
        {
            return;
        }

        instance.shakeTime = Time.time;
        // Works like ShakeCamera, but the magnitudes are bounded by dashShakeForce instead.
        instance.aStart = Vector3.one * UnityEngine.Random.Range(0f, instance.dashShakeForce);
        instance.bStart = Vector3.one * UnityEngine.Random.Range(0f, instance.dashShakeForce);
        instance.cStart = Vector3.one * UnityEngine.Random.Range(0f, instance.dashShakeForce);
    }

    #endregion
}
