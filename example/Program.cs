// The host's part only, as Unity would play it: an object holding AppLoader, frames, the active
// object tree printed, and commands read from standard input: "click N", an empty line, "quit".
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Rebuilt by every listing in print order, so "click N" picks the button shown as
        /// &lt;button N&gt; in the latest listing.
        /// </summary>
        private static List<Button> s_Buttons = new List<Button>();

        public static void Main()
        {
            new GameObject("AppLoader").AddComponent<AppLoader>();
            // One frame runs before the first listing, so the new object has had Start and Update.
            Engine.RunFrame();
            Print();
            string t_Line;
            // Ends on end of input as well as on "quit"; either way Quit then sends
            // OnApplicationQuit.
            while ((t_Line = Console.ReadLine()) != null && t_Line.Trim() != "quit")
            {
                string[] t_Words = t_Line.Trim().Split(' ');
                // Split always gives at least one word, so t_Words[0] is safe; N must fall within
                // the last listing, e.g. with buttons 0 to 2, "click 3" falls to the help text.
                if (t_Words[0] == "click" && t_Words.Length == 2 && int.TryParse(t_Words[1], out int t_Index) && t_Index >= 0 && t_Index < s_Buttons.Count)
                {
                    s_Buttons[t_Index].onClick.Invoke();
                }
                else if (t_Line.Trim() != "")
                {
                    Console.WriteLine("commands: click N | (empty line) | quit");
                }
                // Every line, valid or not, steps one frame and reprints, so an empty line just
                // lets time pass.
                Engine.RunFrame();
                Print();
            }
            Engine.Quit();
        }

        private static void Print()
        {
            s_Buttons.Clear();
            Console.WriteLine("----");
            foreach (GameObject t_Root in Engine.rootObjects)
            {
                Print(t_Root, "");
            }
        }

        private static void Print(GameObject obj, string indent)
        {
            // Returning here also hides every child of an inactive object.
            if (!obj.activeSelf)
            {
                return;
            }
            string t_Line = indent + obj.name;
            Image t_Image = obj.GetComponent<Image>();
            if (t_Image != null && t_Image.sprite != null)
            {
                t_Line += " [" + t_Image.sprite.name + "]";
            }
            Text t_Text = obj.GetComponent<Text>();
            if (t_Text != null)
            {
                t_Line += " \"" + t_Text.text + "\"";
            }
            Button t_Button = obj.GetComponent<Button>();
            if (t_Button != null)
            {
                t_Line += " <button " + s_Buttons.Count + ">";
                s_Buttons.Add(t_Button);
            }
            Console.WriteLine(t_Line);
            foreach (Transform t_Child in obj.transform.children)
            {
                Print(t_Child.gameObject, indent + "  ");
            }
        }
    }
}
