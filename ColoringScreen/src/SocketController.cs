/*
 * Keeps one Socket.IO connection for the whole app and turns server events into local actions.
 * Awake keeps a single instance alive across scenes. Start opens the connection and registers the
 * handlers, so JoinRoom, LeaveRoom and ResponseReceiveTexture only work after Start has run.
 * Device events carry a DeviceId and act only when it matches GlobalData.DeviceId. Room messages
 * identify the device by DevicePackId and DeviceName.
 */
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using Gravitons.UI.Modal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PopupType = LoadingScene.PopupType;

public class SocketController : MonoBehaviour
{
    static SocketController instance;

    public static SocketController Instance
    {
        get
        {
            return instance;
        }

        set
        {
            instance = value;
        }
    }

    SocketManager socket;
    // Use this for initialization
    void Awake()
    {
        // A later copy destroys its own GameObject, so only the first instance and its connection
        // remain.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        socket = new SocketManager(new Uri(ConfigScript.SocketUrl));
        //Socket events
        socket.Socket.On(SocketIOEventTypes.Error, OnError);
        socket.Socket.On(SocketIOEventTypes.Connect, OnConnect);

        //Our Declare event
        socket.Socket.On("reconnect", OnReconnect);

        socket.Socket.On("NotifyRoom", NotifyRoom);
        socket.Socket.On("LogOut", Logout);
        socket.Socket.On("GetNotifyChangeTheme", NotifyChangeTheme);
        socket.Socket.On("GetTexture", GetTexture);
        socket.Socket.On("DisableDevice", OnDisableDevice);
        socket.Socket.On("EnableDevice", OnEnableDevice);
        socket.Open();
    }
    void OnReconnect(Socket socket, Packet packet, object[] args)
    {
        // After a reconnect the room is rejoined only when a pack id is known; LoginController
        // stores one at login.
        if (!string.IsNullOrEmpty(GlobalData.Instance.DevicePackId))
        {
            JoinRoom();
        }
    }
    public void TestOnDisable(Socket socket, Packet packet, object[] args)
    {
        OnDisableDevice(socket, packet, args);
    }
    void OnEnableDevice(Socket socket, Packet packet, object[] args)
    {
        // args[0] is read as a dictionary. If its DeviceId matches, every open modal is removed.
        string deviceId = (args[0] as Dictionary<string, object>)["DeviceId"].ToString();
        if (deviceId.Equals(GlobalData.Instance.DeviceId))
        {
            ModalManager.RemoveAll<Modal>(true); // remove dialog
        }
    }
    void OnDisableDevice(Socket socket, Packet packet, object[] args)
    {
        string deviceId = (args[0] as Dictionary<string, object>)["DeviceId"].ToString();
        if (deviceId.Equals(GlobalData.Instance.DeviceId))
        {
            LoadingScene.Instance.DoDisableDevice();
        }
    }
    void Logout(Socket socket, Packet packet, object[] args)
    {
        // LeaveRoom runs before ResetGlobalData because it reads DevicePackId and DeviceName,
        // which the reset clears.
        string deviceId = (args[0] as Dictionary<string, object>)["DeviceId"].ToString();
        if (deviceId.Equals(GlobalData.Instance.DeviceId))
        {
            LeaveRoom();
            GlobalData.Instance.ResetGlobalData();
            LoadingScene.Instance.LoadScene("Login");
            Preload.Instance.GetComponent<AudioSource>().Stop();
        }
    }
    public void LeaveRoom()
    {
        // The DeviceId sent here is the pack id, the same payload JoinRoom sends.
        var data = new
        {
            DeviceId = GlobalData.Instance.DevicePackId,
            Name = GlobalData.Instance.DeviceName
        };
        string jsonString = JsonConvert.SerializeObject(data);
        socket.Socket.Emit("LeaveRoom", jsonString);
    }

    void NotifyChangeTheme(Socket socket, Packet packet, object[] args)
    {
        // Clearing the cached theme makes the next CurrentTheme read fetch it from the API again.
        GlobalData.Instance.CurrentTheme = null;
        LoadingScene.Instance.LoadScene("Main");
    }
    void OnError(Socket socket, Packet packet, object[] args)
    {
        // Only the first argument is checked. Its Code picks a log line, and then the full error
        // is logged.
        if (args.Length != 0)
        {
            Error error = args[0] as Error;

            switch (error.Code)
            {
                case SocketIOErrors.User:
                    Debug.Log("Exception in an event handler!");
                    break;
                case SocketIOErrors.Internal:
                    Debug.Log("Internal error!");
                    break;
                default:
                    Debug.Log("Server error!");
                    break;
            }

            Debug.Log(error.ToString());
        }
    }
    void GetTexture(Socket socket, Packet packet, params object[] args)
    {
        // The payload text is parsed as JSON, and its base64, fileName, DeviceName and DeviceId
        // fields are passed on. A missing field throws.
        var jsonData = JObject.Parse(args[0].ToString());
        AppController.Instance.OnReceiveTexture(jsonData["base64"].ToString(), jsonData["fileName"].ToString(), jsonData["DeviceName"].ToString(), jsonData["DeviceId"].ToString());
    }
    void NotifyRoom(Socket socket, Packet packet, params object[] args)
    {
    }

    void OnDisconnect(Socket socket, Packet packet, params object[] args)
    {
    }

    void OnConnect(Socket socket, Packet packet, params object[] args)
    {
    }
    public void JoinRoom()
    {
        var data = new
        {
            DeviceId = GlobalData.Instance.DevicePackId,
            Name = GlobalData.Instance.DeviceName
        };
        string jsonString = JsonConvert.SerializeObject(data);
        socket.Socket.Emit("JoinRoom", jsonString);
    }

    static bool GetField(JObject job, ref string field)
    {
        if (job.Values(field) != null)
        {
            field = job[field].ToString();
            return true;
        }
        else
        {
            field = null;
            throw new Exception("Field " + field + " does not exist.");
        }
    }

    /// <summary>
    /// Sends this device's id, name and pack id together with the target device id and the given
    /// time.
    /// </summary>
    public void ResponseReceiveTexture(string toDeviceId, int time)
    {
        var data = new
        {
            FromDeviceId = GlobalData.Instance.DeviceId,
            ToDeviceId = toDeviceId,
            FromDeviceName = GlobalData.Instance.DeviceName,
            ToDevicePackId = GlobalData.Instance.DevicePackId,
            Time = time
        };
        string jsonString = JsonConvert.SerializeObject(data);
        socket.Socket.Emit("ResponseReceiveTexture", jsonString);
    }
}
