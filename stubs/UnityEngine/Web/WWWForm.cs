// Engine stand-in: UnityEngine.WWWForm, the body of a form POST. The scripts only hand a form to WWW;
// none adds fields, so a form here is an empty url-encoded one.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        /// <summary>The encoded fields (none).</summary>
        internal byte[] data { get { return new byte[0]; } }

        internal Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
