/*
 * Makes a large carrot burst when it is collected. Its sprites hide and small-carrot and confetti
 * particles play. After 0.75 seconds, each live small carrot flies through screen space to the
 * carrot counter in its own coroutine, adding one carrot to the counter when it arrives. Reset
 * shows the sprites again for reuse.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Controls the behavior of the large super meta carrots.
/// </summary>
public class BigCarrotController : Carrot
{
    #region Constants
    private const float DELAY_TILL_CARROT_PARTICLE_GRAVITATION = 0.75f;
    private const float UI_ANIMATION_SPEED = 11.67f;
    #endregion
    #region Public Members
    [SerializeField]
    protected SpriteRenderer[] bigCarrotSprites;
    [SerializeField]
    protected ParticleSystem smallCarrotParticleSystem;
    [SerializeField]
    protected ParticleSystem confettiParticleSystem;
    public ParticleSystem ConfettiParticleSystem { get { return confettiParticleSystem; } }
    #endregion
    #region Private Members
    private ParticleSystem.Particle[] smallCarrotParticles;
    #endregion
    #region Public Methods
    public override void Reset()
    {
        foreach (SpriteRenderer spriteRenderer in bigCarrotSprites)
        {
            spriteRenderer.enabled = true;
        }
    }
    public override void OnCollected()
    {
        base.OnCollected();
        StartCoroutine(Burst());
    }
    #endregion
    #region Coroutines
    private IEnumerator Burst()
    {
        foreach (SpriteRenderer spriteRenderer in bigCarrotSprites)
        {
            spriteRenderer.enabled = false;
        }
        smallCarrotParticleSystem.Play();
        confettiParticleSystem.Play();
        yield return new WaitForSeconds(DELAY_TILL_CARROT_PARTICLE_GRAVITATION);
        float timeElapsed = 0;
        Vector3 target = InGameUIController.instance.CarrotsCounterPosition;
        target.z = WorldManager.Instance.terrainContainer.transform.position.z;
        int numLiveParticles = 0;
        int numCarrotsCredited = 0;
        // We have to use a total number of particles greater than the ones we're using so there's available space inside the buffer after we remove some expired points.
        smallCarrotParticles = new ParticleSystem.Particle[10];
        // Reads at most 10 live particles into the buffer that every flight coroutine later reads
        // and writes.
        numLiveParticles = smallCarrotParticleSystem.GetParticles(smallCarrotParticles);
        for (int i = 0; i < numLiveParticles; i++)
        {
            smallCarrotParticles[i].velocity = Vector3.zero;
            // Starts are staggered 0.1 seconds apart, so particle 3 leaves at 0.3 seconds.
            StartCoroutine(GravitateToCarrotCounterCoroutine(i, 0.1f * i));
        }
    }
    private IEnumerator GravitateToCarrotCounterCoroutine(int particleIndex, float delay)
    {
        yield return new WaitForSeconds(delay);
        Vector3 target = InGameUIController.instance.CarrotsCounterPosition;
        target.z = WorldManager.Instance.terrainContainer.transform.position.z;
        // The counter position is compared in screen coordinates, so the particle is projected to
        // the screen before each test.
        Vector3 positionInScreenSpace = Camera.main.WorldToScreenPoint(smallCarrotParticles[particleIndex].position);
        while (!MathUtils.Are2DPointsAlmostEqual(positionInScreenSpace, target, 25.0f, useSquaredDistance: true))
        {
            positionInScreenSpace = Camera.main.WorldToScreenPoint(smallCarrotParticles[particleIndex].position);
            // Each physics step closes a fixed fraction of the remaining gap; with a 0.02 second
            // step that is 11.67 × 0.02 ≈ 23 percent.
            positionInScreenSpace = Vector3.Lerp(positionInScreenSpace, target, UI_ANIMATION_SPEED * Time.fixedDeltaTime);
            // Setting z to the camera-to-terrain distance makes ScreenToWorldPoint return a point
            // at the terrain's depth.
            positionInScreenSpace.z = Mathf.Abs(CameraController.Instance.Transform.position.z - WorldManager.Instance.terrainContainer.transform.position.z);
            smallCarrotParticles[particleIndex].position = Camera.main.ScreenToWorldPoint(positionInScreenSpace);
            // Pushes the whole shared buffer back, so every coroutine's latest positions are
            // applied together.
            smallCarrotParticleSystem.SetParticles(smallCarrotParticles, 10);
            yield return new WaitForFixedUpdate();
        }
        // On arrival the particle is parked at Vector3.up and one carrot is added to the counter
        // text.
        smallCarrotParticles[particleIndex].position = Vector3.up;
        UIManager.Instance.inGameUI.IncrementCarrotsText(true, 1);
        smallCarrotParticleSystem.SetParticles(smallCarrotParticles, 10);
    }
    #endregion
}
