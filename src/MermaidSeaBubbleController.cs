/*
 * Keeps one globally reachable instance, set in Awake, that controls the two bubble particle
 * effects. Start caches each emitter's original maxEnergy. Hide sets it to zero so new particles
 * get no lifetime, and Show restores the cached value. Show and Hide need Start to have run first,
 * since the emitters are found there.
 */
using UnityEngine;

public class MermaidSeaBubbleController : MonoBehaviour
{
    private static MermaidSeaBubbleController _instance;

    public GameObject Blur;
    public GameObject Flare;

    private ParticleRenderer prBlur;
    private ParticleRenderer prFlare;

    private EllipsoidParticleEmitter epeBlur;
    private EllipsoidParticleEmitter epeFlare;

    private float BlurMaxEnergy;
    private float FlareMaxEnergy;

    public static MermaidSeaBubbleController Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // A later instance's Awake replaces the stored instance.
        _instance = this;
    }

    void Start()
    {
        prBlur = Blur.GetComponent<ParticleRenderer>();
        prFlare = Flare.GetComponent<ParticleRenderer>();

        // Both renderers get the same sorting order so the two effects layer together.
        prBlur.sortingOrder = prFlare.sortingOrder = 54;

        epeBlur = Blur.GetComponent<EllipsoidParticleEmitter>();
        epeFlare = Flare.GetComponent<EllipsoidParticleEmitter>();

        BlurMaxEnergy = epeBlur.maxEnergy;
        FlareMaxEnergy = epeFlare.maxEnergy;
    }

    public void Show()
    {
        epeBlur.maxEnergy = BlurMaxEnergy;
        epeFlare.maxEnergy = FlareMaxEnergy;
    }

    public void Hide()
    {
        epeBlur.maxEnergy = 0.0f;
        epeFlare.maxEnergy = 0.0f;
    }
}
