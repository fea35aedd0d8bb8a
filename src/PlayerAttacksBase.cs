using UnityEngine;

/// <summary>
/// Base for swappable abilities: each frame it reads input, then drives the animator, so subclasses
/// only override those two steps.
/// </summary>
public class PlayerAttacksBase : MonoBehaviour
{
    protected Animator anim;
    public Sprite UIsprite;
    public string nameString;
    public string description;

    // Start is called before the first frame update
    public virtual void Start()
    {
        // Needs PlayerController.pcSingle already assigned, which happens in its Awake.
        anim = PlayerController.pcSingle.anim;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        Inputs();
        UpdateAnimator();
    }

    public virtual void Inputs() { }

    public  virtual void UpdateAnimator() { }
}
