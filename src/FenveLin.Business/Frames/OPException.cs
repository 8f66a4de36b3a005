/*
 * Exception whose Message returns exactly the text given to its constructor, or an empty string
 * when none is given.
 */
using System;

namespace FenveLin.Business.Frames
{
    public class OPException : Exception
    {
        private string _msg = "";
        public OPException(){
        }
        public OPException(string msg)
        {
            _msg = msg;
        }
        public override string Message
        {
            get
            {
                return _msg;
            }
        }
    }
}
