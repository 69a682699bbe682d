/*
 * Stateless static helpers that turn game values into display text. They give Unity rich-text
 * color tags and Color values for element types and item rarities, Roman numerals, number words,
 * signs, thousands separators, padding, capitalization, articles, plurals and a random name.
 * Element colors come from Game's color strings, and rarity colors are fixed here. Nothing is
 * cached, so each call builds its result afresh.
 */
using System;
using Boo.Lang;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Boo;
public class TextFormatter {
    /// <summary>
    /// Joins one random prefix and one random suffix, picked from thirteen each. The int form of
    /// Random.Range excludes its upper bound, so every index from 0 to 12 can come up. "Ur" is
    /// listed twice among the prefixes, so it is twice as likely as the others.
    /// </summary>
    public static string GetOldGodName() => new[] { "A", "Bo", "Ct", "Deng", "Hacy", "I", "Ilegn", "Kib", "O", "Oke", "Orth", "Ur", "Ur" }[Random.Range(0, new[] { "A", "Bo", "Ct", "Deng", "Hacy", "I", "Ilegn", "Kib", "O", "Oke", "Orth", "Ur", "Ur" }.Length)] + new[] { "'zsa", "-da", "-dh", "kigos", "sha", "'teghugugn", "-Ur", "-ilalall", "'chli", "'yigotsa", "otleli", "athoa", "atac" }[Random.Range(0, new[] { "'zsa", "-da", "-dh", "kigos", "sha", "'teghugugn", "-Ur", "-ilalall", "'chli", "'yigotsa", "otleli", "athoa", "atac" }.Length)];

		  /// <summary>
		  /// Returns a bare color string for use inside tags. Physical and any element not listed
		  /// give white.
		  /// </summary>
		  public static string GetElementColorString(ElementType type){
        var picked = "#FFFFFF";
        switch (type){
            case ElementType.Physical:
                picked = "#FFFFFF";
                break;
            case ElementType.Energy:
                picked = Game.Color_Energy;
                break;
            case ElementType.Fire:
                picked = Game.Color_Fire;
                break;
            case ElementType.Chemical:
                picked = Game.Color_Chemical;
                break;
            case ElementType.Nanite:
                picked = Game.Color_Nanite;
                break;
            case ElementType.Cryo:
                picked = Game.Color_Cryo;
                break;
            case ElementType.Void:
                picked = Game.Color_Void;
                break;
            case ElementType.Security:
                picked = Game.Color_Security;
                break;
            case ElementType.Corruption:
                picked = Game.Color_Corruption;
                break;
            case ElementType.Deception:
                picked = Game.Color_Deception;
                break;
        }
        return picked;
    }

		  /// <summary>
		  /// Wraps s in a color tag for the element; an element not listed is returned unchanged,
		  /// with no tag.
		  /// </summary>
		  public static string FormatElementColor(string s, ElementType type){
        switch (type){
            case ElementType.Physical:
                s = "<color=#FFFFFFFF>" + s + "</color>";
                break;
            case ElementType.Energy:
                s = "<color=" + Game.Color_Energy + ">" + s + "</color>";
                break;
            case ElementType.Fire:
                s = "<color=" + Game.Color_Fire + ">" + s + "</color>";
                break;
            case ElementType.Chemical:
                s = "<color=" + Game.Color_Chemical + ">" + s + "</color>";
                break;
            case ElementType.Nanite:
                s = "<color=" + Game.Color_Nanite + ">" + s + "</color>";
                break;
            case ElementType.Cryo:
                s = "<color=" + Game.Color_Cryo + ">" + s + "</color>";
                break;
            case ElementType.Void:
                s = "<color=" + Game.Color_Void + ">" + s + "</color>";
                break;
            case ElementType.Security:
                s = "<color=" + Game.Color_Security + ">" + s + "</color>";
                break;
            case ElementType.Corruption:
                s = "<color=" + Game.Color_Corruption + ">" + s + "</color>";
                break;
            case ElementType.Deception:
                s = "<color=" + Game.Color_Deception + ">" + s + "</color>";
                break;
        }
        return s;
    }

		  /// <summary>
		  /// Covers numerals 1 to 10 only. Zero and negatives give an empty string, and anything
		  /// above 10 gives "X", so 14 returns "X".
		  /// </summary>
		  public static string IntToNumeral (int i) {
        var ret = string.Empty;
        if (i <= 0) return string.Empty;
        if (i > 10) i = 10;

			  switch (i) {
            case 1:
                ret = "I";
                break;
				  case 2:
                ret = "II";
                break;
				  case 3:
                ret = "III";
                break;
				  case 4:
                ret = "IV";
                break;
				  case 5:
                ret = "V";
                break;
				  case 6:
                ret = "VI";
                break;
				  case 7:
                ret = "VII";
                break;
				  case 8:
                ret = "VIII";
                break;
				  case 9:
                ret = "IX";
                break;
				  case 10:
                ret = "X";
                break;
        }
        return ret;
    }

		  /// <summary>
		  /// Prepends zeros until the length reaches numberOfSpaces, so "7" with 3 gives "007". A
		  /// string already that long comes back unchanged.
		  /// </summary>
		  public static string AddLeadingZeroes(string s, int numberOfSpaces){
        while (s.Length < numberOfSpaces) s = s.Insert(0, "0");
        return s;
    }

		  /// <summary>
		  /// Appends spaces up to numberOfSpaces, mirroring AddLeadingZeroes on the right.
		  /// </summary>
		  public static string AddTrailingSpaces(string s, int numberOfSpaces){
        while (s.Length < numberOfSpaces) s = s.Insert(s.Length, " ");
        return s;
    }

		  /// <summary>
		  /// Zero counts as positive, so SignOf(0) is "+" and SignedNumber(0) is "+0".
		  /// </summary>
		  public static string SignOf(float number) => number >= 0 ? "+" : "-";
    

		  /// <summary>
		  /// Zero gives "Gain".
		  /// </summary>
		  public static string GainLose(float number) => number >= 0 ? "Gain" : "Lose";
    

		  /// <summary>
		  /// Wraps the text in an opening color tag chosen by rarity and a closing tag. Any rarity
		  /// not listed, Null included, gets grey.
		  /// </summary>
		  public static string AddRarityColorPrefix(InventoryItem item, string @string) {
        string color;
        switch (item.Rarity) {
            case InventoryItem.RarityCategory.Common:
                color = "<color=#f1ffea>";
                break;
				  case InventoryItem.RarityCategory.Uncommon:
                color = "<color=#00ff00ff>";
                break;
				  case InventoryItem.RarityCategory.Rare:
                color = "<color=#1170ff>";
                break;
				  case InventoryItem.RarityCategory.Epic:
                color = "<color=#8a66bd>";
                break;
				  case InventoryItem.RarityCategory.Legendary:
                color = "<color=#dc8000>";
                break;
				  default:
                color = "<color=#9d9d99>";
                break;
        }
			  color = color.Replace("<BRK>", "\n");
        return color + @string + "</color>";
    }

		  /// <summary>
		  /// Gives the same rarities as Unity Color values with channels from 0 to 1. Null is near
		  /// black, and anything not listed is light grey.
		  /// </summary>
		  public static Color GetRarityColor (InventoryItem.RarityCategory rarity) {
        var c = new Color(0.83f, 0.83f, 0.83f);
        switch (rarity) {
            case InventoryItem.RarityCategory.Common:
                c = new Color(1f, 1f, 1f);
                break;
				  case InventoryItem.RarityCategory.Uncommon:
                c = new Color(0.5f, 0.95f, 0.23f);
                break;
				  case InventoryItem.RarityCategory.Rare:
                c = new Color(0f, 0.68f, 0.94f);
                break;
				  case InventoryItem.RarityCategory.Epic:
                c = new Color(0.539f, 0.398f, 0.738f);
                break;
				  case InventoryItem.RarityCategory.Legendary:
                c = new Color(1f, 0.69f, 0.21f);
                break;
				  case InventoryItem.RarityCategory.Null:
                c = new Color(0.105f, 0.105f, 0.105f);
                break;
				  default:                
                c = new Color(0.83f, 0.83f, 0.83f);
                break;
        }
			  return c;
    }

		  /// <summary>
		  /// Converts to float and uses the float rule, so zero is still "+".
		  /// </summary>
		  public static string SignOf(int number) => SignOf(number * 1f);
    

		  /// <summary>
		  /// Returns "an" when the lowercased first letter is a vowel and "a" otherwise, so
		  /// spelling alone decides. The word must have at least one character, because
		  /// Substring(0, 1) throws on an empty string.
		  /// </summary>
		  public static string ArticleWordFor (string word) {
         return (word.Substring(0, 1).ToLower()) switch {
                "a" => "an",
                "e" => "an",
                "i" => "an",
                "o" => "an",
                "u" => "an",
                _ => "a"
            };
    }

		  /// <summary>
		  /// Gives the sign plus the absolute value: -2.5 gives "-2.5" and 3 gives "+3".
		  /// </summary>
		  public static string SignedNumber(float number) => SignOf(number) + Mathf.Abs(number);

		  public static string SignedNumber(int number) => SignedNumber(number * 1f);

		  /// <summary>
		  /// Only 0 to 9 are spelled out; any other number returns "zero".
		  /// </summary>
		  public static string NumberToWord (int number) {
        var ret = "zero";
			  switch (number) {
            case 0:
                ret = "zero";
                break;
				  case 1:
                ret = "one";
                break;
				  case 2:
                ret = "two";
                break;
				  case 3:
                ret = "three";
                break;
				  case 4:
                ret = "four";
                break;
				  case 5:
                ret = "five";
                break;
				  case 6:
                ret = "six";
                break;
				  case 7:
                ret = "seven";
                break;
				  case 8:
                ret = "eight";
                break;
				  case 9:
                ret = "nine";
                break;
        }
        return ret;
    }

		  /// <summary>
		  /// Inserts a comma every three digits counted from the right. Each insert lengthens s by
		  /// one, so i steps by 4. For 1234567 the first comma goes at index 4, giving "1234,567",
		  /// and the next at index 1, giving "1,234,567". The sign offset keeps the minus sign from
		  /// being separated, so -123 stays "-123" and -1234 becomes "-1,234".
		  /// </summary>
		  public static string AddCommas(int number){
        var s = number.ToString();
        var sign = number < 0 ? 1 : 0;
        for (var i = 3; i < s.Length - sign; s = s.Insert(s.Length - i, ","), i += 4) {}
        return s;
    }

		  /// <summary>
		  /// Null and empty give an empty string. Otherwise only the first character is uppercased
		  /// and the rest is kept as is.
		  /// </summary>
		  public static string CapitalizeFirst(string @string) => !string.IsNullOrEmpty(@string) ? @string == string.Empty ? string.Empty : @string.Substring(0, 1).ToUpper() + @string.Substring(1, @string.Length - 1) : string.Empty;

		  /// <summary>
		  /// English plural of the last word: "Watch" gives "Watches", "Battery" gives "Batteries",
		  /// anything else gets an "s". Null or empty input gives an empty string.
		  /// </summary>
		  public static string Pluralize(string word) {
        if (string.IsNullOrEmpty(word))
            return string.Empty;
        // Endings are tested in lowercase, so case doesn't matter, but the suffix goes onto the
        // original word and keeps its case.
        string lower = word.ToLower();
        if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
            return word + "es";
        // A "y" after a consonant becomes "ies", while after a vowel, as in "Day", the plain "s"
        // rule applies. The length check keeps lower[lower.Length - 2] in range for a lone "y".
        if (lower.Length > 1 && lower.EndsWith("y") && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
            return word.Substring(0, word.Length - 1) + "ies";
        return word + "s";
    }
    
}
