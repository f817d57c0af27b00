/*
 * Shows one player slot on the matchmaking screen: a name label, a Controller, and a set of
 * character models. Only the model whose id matches the Controller's active character is shown.
 * The name colour tells AI opponents apart from the player.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace GameUI
{
    public class SearchingPlayer : MonoBehaviour
    {
        public TextMeshPro playerName;
        public Controller playerMotor;
        public List<CharacterBase> characters = new List<CharacterBase>();
        public Color playerNameColor;
        public Color opponentNameColor;
        
        public void SetPlayer(string pName)
        {
            playerName.text = pName;
            // The Controller is updated first, because its active character id and isAIPlayer are
            // read just after.
            playerMotor.SetPlayer(pName);
            
            SetActiveCharacter(playerMotor.GetActiveCharacterId());

            playerName.color = playerMotor.isAIPlayer ? opponentNameColor : playerNameColor;
        }

        public void ResetPlayer()
        {
            foreach (var character in characters)
            {
                character.gameObject.SetActive(false);
            }

            // Only the models and label are reset; the Controller keeps its last player.
            playerName.text = "";
        }

        private void SetActiveCharacter(int charId)
        {
            foreach (var character in characters)
            {
                // If no id matches, every model is hidden.
                bool isActive = character.id == charId;
                character.gameObject.SetActive(isActive);
            }
        }
    }
}
