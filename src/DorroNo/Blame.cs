/*
 * Holds a multiline note with sender and recipient, and ToString prints it as "[object name]
 * to:recipient(from:sender)" followed by the message on a new line.
 */
using UnityEngine;

namespace DorroNo
{

    public class Blame : MonoBehaviour
    {
        [Multiline]
        public string message;

        public string from = "manager";
        public string to = "all";

        public Blame()
        {
        }

        public override string ToString()
        {
            return string.Format("[{3}] to:{0}(from:{1})\n{2}", to, from, message, name);
        }
    }
}
