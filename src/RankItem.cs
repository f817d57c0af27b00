/*
 * One row of the on-screen ranking list. It shows a rank and a player name. Human players get an
 * outline and black text, and AI players get white text. In battle royale the row can also mark
 * the player who holds the last live rank. Once a row is eliminated or finished, it ignores every
 * SetPlayer call until ResetItem clears it, and Awake also runs ResetItem.
 */
using TMPro;
using UnityEngine;

public class RankItem : MonoBehaviour
{
    public TextMeshProUGUI playerName;
    public GameObject lastPlayerImage;
    public GameObject eliminatedRed;
    public GameObject outlineGo;

    private bool _isEliminated;
    public bool discardUpdate;
    private int lastPlayerID;

    private void Awake()
    {
        ResetItem();
    }

    public void ResetItem()
    {
        eliminatedRed.SetActive(false);
        outlineGo.SetActive(false);
        lastPlayerImage.SetActive(false);
        _isEliminated = false;
        discardUpdate = false;
        // -1 means no player has been written yet, so the redundancy check in SetPlayer does not
        // match a real player on the first call.
        lastPlayerID = -1;
    }

    public void SetPlayer(int index, Controller player, bool isLastPlayer)
    {
        if (_isEliminated || discardUpdate)
            return;
        // Skips redundant updates when the same player still holds this row and its last-player
        // mark is unchanged.
        if (lastPlayerID == player.playerID && lastPlayerImage.activeSelf == isLastPlayer)
            return;

        lastPlayerID = player.playerID;
        // Index 3 shows as "3. " followed by the player's name.
        playerName.text = index + ". " + player.GetPlayerName();

        if (player.isAIPlayer)
        {
            outlineGo.SetActive(false);
            playerName.color = Color.white;
        }
        else
        {
            outlineGo.SetActive(true);
            playerName.color = Color.black;
        }

        // Outside battle royale the last-player mark is left as it was, which is off after
        // ResetItem.
        if (GameManager.Instance.gameMode == GameManager.GameMode.battleRoyale)
            lastPlayerImage.SetActive(isLastPlayer);
    }

    public void EliminatePlayer()
    {
        eliminatedRed.SetActive(true);
        lastPlayerImage.SetActive(false);
        _isEliminated = true;
    }

    public void PlayerFinished()
    {
        discardUpdate = true;
    }
}
