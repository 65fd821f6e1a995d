/*
 * Keeps one process-wide map from an IP string to its open Socket, shared by every caller. Each
 * lookup, add and remove locks the map itself, so concurrent requests never change it
 * mid-operation.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Net.Sockets;
using System.Web.Script.Serialization;



//在线客户端Socket通信
public class OnlineIPCache
{

    static Dictionary<string, Socket> onlineIPSockets = new Dictionary<string, Socket>();

    //带互斥的ok

    private OnlineIPCache()
    {

    }

    public static bool IsExistSocket(string IP, out Socket ipSocket)
    {
        lock (onlineIPSockets)
        {
            try
            {
                // A null IP makes TryGetValue throw ArgumentNullException, which lands in the
                // catch and reports false.
                return onlineIPSockets.TryGetValue(IP, out ipSocket);
            }
            catch (Exception)
            {
                ipSocket = null;
                return false;
            }
        }
    }


    public static void AddSocket(string IP, Socket socket)
    {
        lock (onlineIPSockets)
        {
            // The indexer replaces any socket already stored for this IP instead of throwing.
            onlineIPSockets[IP] = socket;
        }
    }

    public static void removeSocket(string IP)
    {
        lock (onlineIPSockets)
        {
            // Removing an IP that is not present does nothing.
            onlineIPSockets.Remove(IP);
        }
    }
}
