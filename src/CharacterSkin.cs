/*
 * Exposes the skin type assigned to this character in the Inspector.
 */
using UnityEngine;

public class CharacterSkin : MonoBehaviour {

    [SerializeField] private CharacterSkinType characterSkin;

    public CharacterSkinType GetCharacterSkinType() {
        return this.characterSkin;
    }
}
