/*
 * Holds one mutable static string used as a Photon server setting.
 */
using UnityEngine;
using System.Xml.Serialization;
using I2.Loc;

public static class ServerSettimgs {
   public static string PHOTON_PLAYER_SERVER = "1.8.20_dev";
}
