/*
 * Shows the store's preview character: one model at a time chosen by id, with idle and dance
 * animations played on it. The texture is set on a shared material. Awake needs at least one entry
 * in characters.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreModelScript : MonoBehaviour
{
    public Material material;
    public List<CharacterBase> characters;
    private CharacterBase activeCharacter;

    private void Awake()
    {
        activeCharacter = characters[0];
    }

    public void SetActiveCharacter(int charId)
    {
        foreach (var character in characters)
        {
            bool isActive = character.id == charId;
            character.gameObject.SetActive(isActive);
            if (isActive)
            {
                // If no id matches, every model is hidden but activeCharacter keeps the previous
                // one, so animations still play on it.
                activeCharacter = character;
            }
        }
    }

    public void StopAnimation()
    {
        activeCharacter.GetAnim().Play("Idle", 0, 0);
    }

    public void SetCharacterTexture(Texture texture)
    {
        // Setting mainTexture on this Material changes every renderer that uses the same material.
        material.mainTexture = texture;
    }

    public void PlayAnimation(int id)
    {
        var anim = activeCharacter.GetAnim();
        // DanceType is set before the state restarts from time 0 on layer 0, so the new value
        // applies from the first frame.
        anim.SetFloat("DanceType", id);
        anim.Play("Dance Tree", 0, 0);
    }
}
