/*
 * Holds a character model's Animator and skinned renderer, and turns its effect and status objects
 * on and off: the step and slide effects, crown, skull and rank label. Awake caches both
 * components and hides the skull and crown, so a character starts without either.
 * SetIconsDirection points the status icons along one direction, and SetActiveCharacter shows the
 * character again with a new material.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class CharacterBase : MonoBehaviour
{
    public int id;

    [SerializeField] private GameObject stepFx;

    [SerializeField] private GameObject slideFx;
    [SerializeField] private GameObject crown;
    [SerializeField] private GameObject skull;
    [SerializeField] private TextMeshPro rankField;
    private Animator anim;
    private SkinnedMeshRenderer render;


    private void Awake()
    {
        anim = GetComponent<Animator>();
        render = GetComponentInChildren<SkinnedMeshRenderer>();
        SetSkullState(false);
        SetCrownState(false);
    }


    public void SetStepState(bool state)
    {
        stepFx.gameObject.SetActive(state);
    }


    public void SetSlideState(bool state)
    {
        slideFx.gameObject.SetActive(state);
    }


    public void SetRankState(bool state)
    {
        rankField.gameObject.SetActive(state);
    }

    public void SetSkullState(bool state)
    {
        skull.gameObject.SetActive(state);
    }

    public void SetCrownState(bool state)
    {
        crown.gameObject.SetActive(state);
    }

    public void SetIconsDirection(Vector3 direction)
    {
        crown.transform.right = direction;
        skull.transform.right = direction;
        // The rank label is turned through its parent, so the label and anything else under that
        // parent face the direction together.
        rankField.transform.parent.right = direction;
    }

    public void UpdateRank(int rank)
    {
        rankField.text = rank.ToString();
    }

    public Animator GetAnim()
    {
        return anim;
    }

    public void SetDisableCharacter()
    {
        gameObject.SetActive(false);
    }

    public void SetActiveCharacter(Material playerMaterial)
    {
        gameObject.SetActive(true);
        // Only the one SkinnedMeshRenderer found among the children in Awake gets the material;
        // any other child renderers keep their own.
        render.material = playerMaterial;
    }
}
