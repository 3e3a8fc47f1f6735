using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A UniWebView specified message.
/// </summary>
public struct UniWebViewMessage
{
    /// <summary>
    /// The raw message received from web content.
    /// </summary>
    /// <description>The message will start with the specified `scheme` of `uniwebview://`. </description> 
	public string rawMessage { get; private set; }

    /// <summary>
    /// The scheme of this message.
    /// </summary>
    /// <description>This will be the prefix of the `rawMessage`, excluding the `:`, `/`, and `?` characters.</description>
	public string scheme { get; private set; }

    /// <summary>
    /// The path of this message.
    /// </summary>
    /// <description>The suffix of the `uniwebview://` protocol. (Excluding `://`, and possible ending `/` and `?` characters.</description>
    public string path { get; private set; }

    /// <summary>
    /// All arguments of this message.
    /// </summary>
    /// <description> All arguments parsed from the url. If there is no arguments, this will be a empty <see cref="Dictionary"/>. </description>
    public Dictionary<string, string> args { get; private set; }

    /// <summary>
    /// Create a new <see cref="UniWebViewMessage"/> with the specified raw url.
    /// </summary>
    /// <description>
    /// The url should start with `uniwebview://`. Otherwise an error will be logged.
    /// Query arguments, if any, will be separated by `?` and split by `&`. Every argument will contain a key and a value separated by `=`.
    /// You can put anything tell the message receiver in the url here, the following is not regulated by UniWebView, you should use your own contract.
    /// </description>
    /// <param name="rawMessage">The raw message string. Pass this in to create a instance of UniWebViewMessage. </param>
    /// <returns> A <see cref="UniWebViewMessage"/> created with specified url. If parse error, returns an invalid single. </returns>
    public UniWebViewMessage(string rawMessage) : this() {
        this.rawMessage = rawMessage;
        // Parse raw message and set values.
        string[] schemeParts = rawMessage.Split(new string[] { "://" }, StringSplitOptions.None);

        if (schemeParts.Length >= 2) {
            scheme = schemeParts[0];
            string rawSecondPart = string.Empty;
            for (int i = 1; i < schemeParts.Length; i++) {
                rawSecondPart += schemeParts[i];
            }
            string[] pathParts = rawSecondPart.Split(new char[] { '?' });
            path = pathParts[0].TrimEnd(new char[] { '/' });
            // Created on every successful parse, so args is an empty dictionary, not null, when
            // there is no query.
            args = new Dictionary<string, string>();
            if (pathParts.Length > 1) {
                string[] rawArgs = pathParts[1].Split(new char[] { '&' });
                foreach (string rawArg in rawArgs) {
                    string[] arg = rawArg.Split(new char[] { '=' });
                    // Pieces without '=' are skipped; a repeated key keeps its last value, and
                    // only the value is URL-unescaped.
                    if (arg.Length > 1) {
                        args[arg[0]] = WWW.UnEscapeURL(arg[1]);
                    }
                }
            }
        }
        else {
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
