/*
 * Runs a timed kana drill in the log: each pair of romaji and hiragana is drawn once, at random
 * and without repeats, and a table of all drawn pairs is logged at the end. The constructor fills
 * two parallel lists, so index i of characters matches index i of charactersJap. Start records
 * their size; then one coroutine logs a start message and another draws a pair every five seconds.
 * Next removes each drawn pair from both lists, which keeps them aligned and ends the loop once
 * they are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    private List<string> characters;

    /// <summary>
    /// Hiragana at the same indices as characters; the two lists must keep equal length and order.
    /// </summary>
    private List<string> charactersJap;

    /// <summary>
    /// Accumulates tab-separated pairs; it starts null, which string concatenation treats as empty.
    /// </summary>
    private string endResult;

    /// <summary>
    /// Starting list size, 71, used to break the result into rows of five.
    /// </summary>
    private int max;

    public NewBehaviourScript()
    {
        // Holds 46 basic sounds followed by 25 voiced and half-voiced ones, 71 entries in all.
        List<string> strs = new List<string>();
        strs.Add("a");
        strs.Add("i");
        strs.Add("u");
        strs.Add("e");
        strs.Add("o");
        strs.Add("ka");
        strs.Add("ki");
        strs.Add("ku");
        strs.Add("ke");
        strs.Add("ko");
        strs.Add("sa");
        strs.Add("shi");
        strs.Add("su");
        strs.Add("se");
        strs.Add("so");
        strs.Add("ta");
        strs.Add("chi");
        strs.Add("tsu");
        strs.Add("te");
        strs.Add("to");
        strs.Add("na");
        strs.Add("ni");
        strs.Add("nu");
        strs.Add("ne");
        strs.Add("no");
        strs.Add("ha");
        strs.Add("hi");
        strs.Add("fu");
        strs.Add("he");
        strs.Add("ho");
        strs.Add("ma");
        strs.Add("mi");
        strs.Add("mu");
        strs.Add("me");
        strs.Add("mo");
        strs.Add("ya");
        strs.Add("yu");
        strs.Add("yo");
        strs.Add("ra");
        strs.Add("ri");
        strs.Add("ru");
        strs.Add("re");
        strs.Add("ro");
        strs.Add("wa");
        strs.Add("wo");
        strs.Add("n");
        strs.Add("ga");
        strs.Add("gi");
        strs.Add("gu");
        strs.Add("ge");
        strs.Add("go");
        strs.Add("za");
        strs.Add("ji");
        strs.Add("zu");
        strs.Add("ze");
        strs.Add("zo");
        strs.Add("da");
        // These repeat "ji" and "zu" from the za row; each copy pairs with a different kana, so
        // removal by index still matches.
        strs.Add("ji");
        strs.Add("zu");
        strs.Add("de");
        strs.Add("do");
        strs.Add("ba");
        strs.Add("bi");
        strs.Add("bu");
        strs.Add("be");
        strs.Add("bo");
        strs.Add("pa");
        strs.Add("pi");
        strs.Add("pu");
        strs.Add("pe");
        strs.Add("po");
        this.characters = strs;
        List<string> strs1 = new List<string>();
        // Prefixing string.Empty turns each char into a one-character string; the order must
        // mirror the romaji list exactly.
        strs1.Add(string.Empty + 'あ');
        strs1.Add(string.Empty + 'い');
        strs1.Add(string.Empty + 'う');
        strs1.Add(string.Empty + 'え');
        strs1.Add(string.Empty + 'お');
        strs1.Add(string.Empty + 'か');
        strs1.Add(string.Empty + 'き');
        strs1.Add(string.Empty + 'く');
        strs1.Add(string.Empty + 'け');
        strs1.Add(string.Empty + 'こ');
        strs1.Add(string.Empty + 'さ');
        strs1.Add(string.Empty + 'し');
        strs1.Add(string.Empty + 'す');
        strs1.Add(string.Empty + 'せ');
        strs1.Add(string.Empty + 'そ');
        strs1.Add(string.Empty + 'た');
        strs1.Add(string.Empty + 'ち');
        strs1.Add(string.Empty + 'つ');
        strs1.Add(string.Empty + 'て');
        strs1.Add(string.Empty + 'と');
        strs1.Add(string.Empty + 'な');
        strs1.Add(string.Empty + 'に');
        strs1.Add(string.Empty + 'ぬ');
        strs1.Add(string.Empty + 'ね');
        strs1.Add(string.Empty + 'の');
        strs1.Add(string.Empty + 'は');
        strs1.Add(string.Empty + 'ひ');
        strs1.Add(string.Empty + 'ふ');
        strs1.Add(string.Empty + 'へ');
        strs1.Add(string.Empty + 'ほ');
        strs1.Add(string.Empty + 'ま');
        strs1.Add(string.Empty + 'み');
        strs1.Add(string.Empty + 'む');
        strs1.Add(string.Empty + 'め');
        strs1.Add(string.Empty + 'も');
        strs1.Add(string.Empty + 'や');
        strs1.Add(string.Empty + 'ゆ');
        strs1.Add(string.Empty + 'よ');
        strs1.Add(string.Empty + 'ら');
        strs1.Add(string.Empty + 'り');
        strs1.Add(string.Empty + 'る');
        strs1.Add(string.Empty + 'れ');
        strs1.Add(string.Empty + 'ろ');
        strs1.Add(string.Empty + 'わ');
        strs1.Add(string.Empty + 'を');
        strs1.Add(string.Empty + 'ん');
        strs1.Add(string.Empty + 'が');
        strs1.Add(string.Empty + 'ぎ');
        strs1.Add(string.Empty + 'ぐ');
        strs1.Add(string.Empty + 'げ');
        strs1.Add(string.Empty + 'ご');
        strs1.Add(string.Empty + 'ざ');
        strs1.Add(string.Empty + 'じ');
        strs1.Add(string.Empty + 'ず');
        strs1.Add(string.Empty + 'ぜ');
        strs1.Add(string.Empty + 'ぞ');
        strs1.Add(string.Empty + 'だ');
        strs1.Add(string.Empty + 'ぢ');
        strs1.Add(string.Empty + 'づ');
        strs1.Add(string.Empty + 'で');
        strs1.Add(string.Empty + 'ど');
        strs1.Add(string.Empty + 'ば');
        strs1.Add(string.Empty + 'び');
        strs1.Add(string.Empty + 'ぶ');
        strs1.Add(string.Empty + 'べ');
        strs1.Add(string.Empty + 'ぼ');
        strs1.Add(string.Empty + 'ぱ');
        strs1.Add(string.Empty + 'ぴ');
        strs1.Add(string.Empty + 'ぷ');
        strs1.Add(string.Empty + 'ぺ');
        strs1.Add(string.Empty + 'ぽ');
        this.charactersJap = strs1;
    }

    private IEnumerator Begin()
    {
        // Only logs; it does not hold back NextLetter, which starts at the same time, so the first
        // draw comes three seconds after this message.
        yield return new WaitForSeconds(2f);
        Debug.Log("START!");
    }

    private IEnumerator NextLetter()
    {
        yield return new WaitForSeconds(5f);
        this.Next();
        // Restarts itself while pairs remain, so 71 draws take about 355 seconds.
        if (this.characters.Count != 0)
        {
            this.StartCoroutine(this.NextLetter());
        }
    }

    private void Next()
    {
        int index = (new System.Random()).Next(0, this.characters.Count);
        // The second number is the count left after this draw is removed.
        Debug.Log(this.characters[index] + "            " + (this.characters.Count - 1));
        // A newline comes before the 1st, 6th, 11th draw and so on: on the first call 71 - 71 = 0,
        // and after five draws 71 - 66 = 5.
        if ((this.max - this.characters.Count) % 5 == 0)
        {
            this.endResult = this.endResult + '\n';
        }
        this.endResult = this.endResult + "\t" + this.characters[index] + "-" + this.charactersJap[index];
        // The final pair is already appended, so the logged result is complete.
        if (this.characters.Count == 1)
        {
            Debug.Log("END!      RESULT: " + this.endResult);
        }
        this.characters.RemoveAt(index);
        this.charactersJap.RemoveAt(index);
    }

    private void Start()
    {
        // Must run before the first draw, since the row check in Next compares against it.
        this.max = this.characters.Count;
        this.StartCoroutine(this.Begin());
        this.StartCoroutine(this.NextLetter());
    }
}
