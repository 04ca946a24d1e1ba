/*
 * Runs an action while a 50 ms Windows Forms timer, which ticks inside any modal loop the action
 * opens, gives every open modal form the fixed answer and gathers that form's non-null private
 * string fields as the text it showed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace IcsServoManager.Tests
{
    // Answers the message boxes that open while an action runs, and tells what they said.
    static class Dialogs
    {
        public static List<string> Answer(DialogResult answer, Action action)
        {
            List<string> said = new List<string>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // ToList takes a snapshot of the modal forms first, so a box closing on its
                    // answer cannot change the collection while it is being walked.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        said.AddRange(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).Where(s => s != null));
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }
            return said;
        }
    }
}
