/*
 * Renders one leaderboard row: rank and name in a rich-text string, the score, and a highlight
 * color for the local player, whose flag CenterPlayer uses to find the row.
 */
namespace VelraDor.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class LeaderboardEntryItem : MonoBehaviour
	{
		#region IMSPECTOR ATTRIBUTES
		[SerializeField]
		private Text positionAndNickText;
		[SerializeField]
		private Text scoreText;

		[SerializeField]
		private Color normalColor;
		[SerializeField]
		private Color highlightedColor;

		[SerializeField]
		private int positionSize = 75;
		[SerializeField]
		private int nickSize = 85;
		#endregion

		private bool isLocalUser;

		public void SetValues(int position, string displayName, int score, bool isLocalUser)
		{
			// Example: position 12 with the default sizes gives "   <size=75>12.</size>
			// <size=85>name</size>".
			this.positionAndNickText.text = string.Format("   <size={2}>{0}.</size> <size={3}>{1}</size>", FormatPosition(position), displayName, this.positionSize, this.nickSize);
			this.scoreText.text = score.ToString();
			this.isLocalUser = isLocalUser;
			this.SetTextsColor (isLocalUser ? this.highlightedColor : this.normalColor);
		}

		public bool IsLocalUser()
		{
			return this.isLocalUser;
		}

		/// <summary>
		/// Empties the texts only; the color and local-user flag stay.
		/// </summary>
		public void Clear()
		{
			this.positionAndNickText.text = string.Empty;
			this.scoreText.text = string.Empty;
		}

		private void SetTextsColor(Color color)
		{
			// Includes inactive child Texts, so every label gets the color.
			Text[] texts = this.GetComponentsInChildren<Text> (true);
			foreach (var text in texts)
			{
				text.color = color;
			}
		}

		/// <summary>
		/// Integer division floors large ranks: 999 stays 999, 1500 gives 1K+ and 2300000 gives
		/// 2M+.
		/// </summary>
		private string FormatPosition(int position)
		{
			if (position < 1000)
			{
				return position.ToString ();
			}
			else if (position < 1000000)
			{
				return (position / 1000).ToString () + "K+";
			}
			else
			{
				return (position / 1000000).ToString () + "M+";
			}
		}
	}
}
