/*
 * These are the MessagePack contracts for the game server. Request fills one keyed field per call,
 * and each Facebook-id exchange has its own request and response pair.
 */
using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using MessagePack;

namespace S
{
    /// <summary>
    /// One request to the game server; the request's name says which of its fields is filled.
    /// </summary>
    [MessagePackObject(false)]
    public class Request
    {
        [Key(0)] public SetFacebookIdRequest SetFacebookIdRequest { get; set; }
        [Key(1)] public GetProfileByFacebookIdRequest GetProfileByFacebookIdRequest { get; set; }
        /// <summary>
        /// Keys are array positions in the serialized form. The Server stub reads commands at
        /// position 2 and a replaced profile at position 3, so renumbering a key breaks that
        /// reading.
        /// </summary>
        [Key(2)] public List<CommandContainer> Commands { get; set; }
        [Key(3)] public byte[] Profile { get; set; }
    }

    [MessagePackObject(false)]
    public class SetFacebookIdRequest
    {
        [Key(0)] public string FacebookId { get; set; }
        [Key(1)] public bool Forced { get; set; }
    }

    [MessagePackObject(false)]
    public class GetProfileByFacebookIdRequest
    {
        [Key(0)] public string FacebookId { get; set; }
    }

    [MessagePackObject(false)]
    public class SetFacebookIdResponse
    {
        [Key(0)] public bool Success { get; set; }
        [Key(1)] public string NewPlayerId { get; set; }
    }

    [MessagePackObject(false)]
    public class GetProfileByFacebookIdResponse
    {
        [Key(0)] public int ResultCode { get; set; }
        [Key(1)] public byte[] Profile { get; set; }
        [Key(2)] public string FacebookId { get; set; }
    }
}
