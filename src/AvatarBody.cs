using System;
using UnityEngine;

/// <summary>
/// Visual, sound and light setup for one avatar in a networked race. The local copy sets the
/// environment and the main sound set.
/// </summary>
public class AvatarBody : MonoBehaviour 
{
    [Header("Obstacles :")]
    //Main texture. Needs to be 128x128 or 256x256 for visible obstacle.
    public MaterialProperties obstaclesProperties;
    
    [Header("Pattern :")]
    //This is a small texture that repeats. Needs to be 64x64 for nice outline. Can be also 32x32
    public MaterialProperties patternProperties;

    [Header("Other :")]
    //This is the color of the background
    public Color backgroundColor;

    //What color should markers have (distance and skull after finish)
    public Color markersColor;
    
    public GameObject pointLight;
    public bool isFlipping; //when flipping meshes item colors change
    
    //meshes
    [Header("ChildReferences")]
    public AvatarDefinitions.AvatarEnum avatarEnum; //this script is for this character
    public Transform meshHolder;
    public SkinnedMeshRenderer[] avatarMeshRendererArray; //mandatory
    public MeshRenderer[] glows; //only maybe
    //2D spot lights
    public DynamicLight light2D;
    //particles
    public ParticleSystem particles;
    public ParticleEdges particlesEdges; //we can not put particles edges in "SetVisible" method as the player moves it would start moving (probably because of sorting layers)
    
    public Animator[] animatorArray;
    public AvatarSoundsSet avatarSoundSet;
    public GameObject avatarCamera;
    public GameObject pieceExplosion;

    private void Awake()
    {
        // Each instance registers itself as either the local player or the opponent, based on who
        // owns its PhotonView.
        if (gameObject.GetComponent<PhotonView>().isMine)
        {
            SingletonPhoton<MultiplayerArbitrator>.Instance.me = transform;
        }
        else
        {
            SingletonPhoton<MultiplayerArbitrator>.Instance.opponent = transform;
        }

        // Must follow the isMine check because the sound set chosen depends on ownership.
        SetSoundSet();
    }
    private void OnEnable()
    {
        GameManager.OnSessionEnded += TurnOffParticles;
        GameManager.OnSessionStarted += TurnOnParticles;
    }

    private void OnDisable()
    {
        GameManager.OnSessionEnded -= TurnOffParticles;
        GameManager.OnSessionStarted -= TurnOnParticles;
    }

    private void OnDestroy()
    {
        // Unity's != null catches destroyed objects as well as real nulls.
        if (avatarCamera != null)
            Destroy(avatarCamera);

        if (pieceExplosion != null)
            Destroy(pieceExplosion);
    }
    
    /// <summary>
    /// Sent to all clients, so every copy of this avatar changes visibility together.
    /// </summary>
    public void SetVisible(bool value, bool ignoreLight)
    {
        gameObject.GetComponent<PhotonView>().RPC("SetVisibleLocal", PhotonTargets.All, value, ignoreLight);
    }
    
    [PunRPC]
    public void SetVisibleLocal(bool value, bool ignoreLight)
    {
        foreach (SkinnedMeshRenderer _renderer in avatarMeshRendererArray)
        {
            _renderer.gameObject.SetActive(value);
        }
        // Glows are faded to zero alpha rather than disabled, and only when hiding. Null entries
        // are skipped.
        if (!value)
        {
            foreach (MeshRenderer glow in glows)
            {
                if (glow != null)
                    CommonMethods.SetAlphaToMeshRenderer(glow, 0.0f, "_TintColor");
            }
        }
        particles.enableEmission = value;
        particlesEdges.enabled = value;
        // The edge particles' parent collider is switched with them, so a hidden avatar does not
        // collide.
        particlesEdges.GetComponentInParent<PolygonCollider2D>().enabled = value;
        pointLight.SetActive(value);

        // ignoreLight keeps the 2D spot light in its current state.
        if (ignoreLight == false && light2D != null)
        {
            light2D.gameObject.SetActive(value); //2D spot lights
        }

        if (!value)
        {
            particlesEdges.particles.enableEmission = false;
        }

        // Only the owner's avatar, and only when shown, sets the environment, so an opponent never
        // changes the local scene.
        if (value && gameObject.GetComponent<PhotonView>().isMine)
        {
            SetEnvironment();
        }
    }

    public void SetEnvironment()
    {
        // Pushes this avatar's pattern, background and obstacles to the shared environment
        // manager.
        SingletonV2<EnviroManager>.Instance.SetEnviro(patternProperties, backgroundColor, obstaclesProperties);
    }

    private void SetSoundSet()
    {
        if (gameObject.GetComponent<PhotonView>().isMine)
        {
            Singleton<SoundManager>.Instance.LoadNewAvatarSoundSet(this.avatarSoundSet);
        }
        else
        {
            Singleton<SoundManager>.Instance.SetOpponentExplosionClip(this.avatarSoundSet.ExplosionClip);
        }
    }
    
    void TurnOffParticles()
    {
        particles.enableEmission = false;
    }

    void TurnOnParticles()
    {
        particles.enableEmission = true;
    }
}

[Serializable]
public class MaterialProperties
{
    //main texture
    public Texture obstacleTexture; //needs to be 128x128 or 256x256
    //pattern properties
    public Vector2 tiling; //how many time the texture should be tiled
    //Color of the lines
    public Color color;
}
