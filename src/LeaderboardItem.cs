using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Represents a single leaderboard entry in the leaderboard panel.
/// Supports dynamic highlight and rank crown display.
/// </summary>
public class LeaderboardItem : MonoBehaviour
{
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI playerNameText;
    public Image crownImage;

    public Color firstPlayerBgColor;
    public Color defaultBgColor;
    public Color firstPlayerNameColor;
    public Color defaultNameColor;

    /// <summary>
    /// Cached in Awake from this object's Image, so SetItem must not run before Awake.
    /// </summary>
    private Image _bgImage;

    private void Awake()
    {
        _bgImage = GetComponent<Image>();
    }

    /// <summary>
    /// Populates the leaderboard item with entry data.
    /// </summary>
    public void SetItem(int rank, string username, bool isMyPlayer)
    {
        rankText.text = $"{rank}.";
        playerNameText.text = username;

        // Crown and rank number are mutually exclusive: rank 1 shows only the crown, any other
        // rank (including 0 or negative) shows only the number.
        crownImage.gameObject.SetActive(rank == 1);
        rankText.gameObject.SetActive(rank != 1);

        // The "firstPlayer" colours mark the local player's row, not rank 1.
        _bgImage.color = isMyPlayer ? firstPlayerBgColor : defaultBgColor;
        playerNameText.color = isMyPlayer ? firstPlayerNameColor : defaultNameColor;
    }
}
