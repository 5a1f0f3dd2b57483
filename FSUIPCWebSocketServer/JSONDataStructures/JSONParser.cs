/*
 * Turns a raw JSON request into the request class that matches its command. The command value is
 * cut out of the text by plain string search first, because it decides which class Newtonsoft.Json
 * deserializes the whole message into. Offset, payload and variable commands each get their own
 * subclass, "about.read" gets the base class, and any other command, or a message without a
 * readable command, throws.
 */
using System;
using FSUIPC;
using Newtonsoft.Json;

namespace FSUIPCWebSocketServer.JSONDataStructures
{
    /// <summary>
    /// Provides a parser to decode JSON requests.
    /// </summary>
    public static class JSONParser
    {
        /// <summary>
        /// Decodes the JSON request and returns subclasses according to the request.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static JSONRequestBase DecodeRequest(string json)
        {
            
            string command = "";
            JSONRequestBase request = new JSONRequestBase();

            // extract the command
            int commandIndex = json.IndexOf("\"command\":");
            // The searched text is ten characters long, so commandIndex + 9 is the colon; the next
            // quote after it opens the value, and any spaces before it are skipped. For
            // {"command": "vars.read"} the text between the two quotes is vars.read.
            if (commandIndex > 0)
            {
                int firstQuote = json.IndexOf('\"', commandIndex+9);
                if (firstQuote > 0) {
                    int secondQuote = json.IndexOf('\"', firstQuote+1);
                    if (secondQuote > 0)
                    {
                        command = json.Substring(firstQuote + 1, secondQuote - firstQuote - 1);
                    } else
                    {
                        throw new Exception("Request message is invalid. Bad format.");
                    }
                } else
                {
                    throw new Exception("Request message is invalid. Bad format.");
                }
            } else
            {
                throw new Exception("Request message is invalid. No command specified.");
            }

            // Decode the specified command into its class structure
            switch (command)
            {
                // Command names must match exactly, including case; every command in a group is
                // read into the same class, and fields absent from the JSON keep their default
                // values.
                case "offsets.read":
                case "offsets.write":
                case "offsets.declare":
                case "offsets.remove":
                case "offsets.stop":
                    request = JsonConvert.DeserializeObject<JSONOffsetRequest>(json);
                    break;
                case "payload.read":
                case "payload.write":
                case "payload.stop":
                case "payload.autoload":
                    request = JsonConvert.DeserializeObject<JSONPayloadRequest>(json);
                    break;
                case "vars.read":
                case "vars.write":
                case "vars.declare":
                case "vars.list":
                case "vars.remove":
                case "vars.stop":
                case "vars.reload":
                case "vars.calc":
                    request = JsonConvert.DeserializeObject<JSONVarRequest>(json);
                    break;
                case "about.read":
                    request = JsonConvert.DeserializeObject<JSONRequestBase>(json);
                    break;
                default:
                    throw new Exception("Command '"+command+"' is not recognised.");
            }

            return request;
        }
    }
}
