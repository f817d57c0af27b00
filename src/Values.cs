/*
 * Static globals. GameCount is kept in PlayerPrefs and reads 0 until first set.
 */
using UnityEngine;

public class Values
{
   public static float BannerHeight;

   public static int GameCount
   {
      get => PlayerPrefs.GetInt("GameCount", 0);
      set => PlayerPrefs.SetInt("GameCount",value);
   }
}
