/*
 * Keeps a vehicle's light on/off states in step across a Netcode session. The owner waits for the
 * vehicle service, takes the main vehicle's VehicleLightComponent, asks the server for the lights
 * already on, and forwards each onUpdateLightFromNetwork event as a server RPC. The server records
 * the state in _lightState and sends a client RPC to every other connected client. Receivers set a
 * float on the mesh's lights material through a MaterialPropertyBlock and toggle the matching
 * entries from VehicleLightDescriptor.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Flow.Network;
using Dalvovo.Application.PS.Managers;
using Dalvovo.Application.PS.Services;
using Unity.Netcode;
using VContainer;

public class VehicleLightComponentSync : AutoInjectNetworkBehaviour
{
    private int _lightsMaterialIndex = -1;
    private readonly Dictionary<VehicleLightType, VehicleLightState> _lightState = VehicleLightState.defaultLightState;
    private IVehicleService _vehicleService;
    private IPSNetworkService _psNetworkService;
    private VehicleLightComponent _vechileLights;
    private VehicleLightDescriptor _vehicleLightDescriptor;

    private const string _SHADERNAME = "Fenbeto/Vehicle/Lights";
    private UnityEngine.SkinnedMeshRenderer _vehicleMesh;
    private UnityEngine.MaterialPropertyBlock _propertyBlock;

    [Inject]
    private void Resolve(IVehicleService vehicleService, IPSNetworkService psNetworkService)
    {
        _vehicleService = vehicleService;
    }

    /// <summary>
    /// Only the owner requests injection and continues in OnNetworkInject; every other instance
    /// locates the lights material at once so it can show remote toggles.
    /// </summary>
    public override void OnNetworkSpawn()
    {
        if (IsOwner)
        {
            Inject();
            return;
        }

        RaiseClientReady();
    }

    /// <summary>
    /// If the service is not ready yet, setup is deferred to OnVehicleServiceReady, which
    /// unsubscribes itself first so the owner setup runs once.
    /// </summary>
    protected override void OnNetworkInject()
    {
        if (_vehicleService.IsServiceReady)
        {
            RaiseOwnerReady();
            return;
        }

        _vehicleService.OnServiceReady += OnVehicleServiceReady;
    }

    public override void OnDestroy()
    {
        // The null check covers instances where Resolve never ran.
        if (_vehicleService != null) _vehicleService.OnServiceReady -= OnVehicleServiceReady;
        RemoveListeners();
        base.OnDestroy();
    }

    private void OnVehicleServiceReady(Dalvovo.Application.Services.IService service)
    {
        _vehicleService.OnServiceReady -= OnVehicleServiceReady;

        RaiseOwnerReady();
    }

    private void RaiseOwnerReady()
    {
        if (IsOwner)
        {
            _vechileLights = _vehicleService.Vehicle.MainVehicle.GetInteriorComponent<VehicleLightComponent>();
            // The server answers only the requesting client, and only with lights that are
            // currently on; lights that are off get no message.
            RequestAllLightsStateServerRpc();

            AddListeners();
        }
    }

    private void RaiseClientReady()
    {
        VehicleGraphics graphics = GetComponent<VehicleGraphics>();
        _vehicleMesh = graphics.VehicleMeshRenderer;

        if (_vehicleMesh != null)
        {
            TryToGetLightsMaterial();
        }
    }

    private void TryToGetLightsMaterial()
    {
        // Reading materials gives this renderer its own material instances. The first one using
        // the lights shader fixes the index; if none matches, no property block is made and
        // RunEmission later does nothing.
        var materials = _vehicleMesh.materials;

        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i] != null && materials[i].shader.name == _SHADERNAME)
            {
                _lightsMaterialIndex = i;
                break;
            }
        }

        if (_lightsMaterialIndex == -1)
        {
            UnityEngine.Debug.LogError($"[{this}] Vehicle lights material not found.");
            return;
        }

        _propertyBlock = new UnityEngine.MaterialPropertyBlock();
    }

    private void AddListeners()
    {
        if (_vechileLights != null)
        {
            _vechileLights.onUpdateLightFromNetwork += RequestToggleLight;
        }
    }

    private void RemoveListeners()
    {
        if (_vechileLights != null)
        {
            _vechileLights.onUpdateLightFromNetwork -= RequestToggleLight;
        }
    }

    [ServerRpc]
    private void RequestAllLightsStateServerRpc(ServerRpcParams rpcParams = default)
    {
        ulong senderClientId = rpcParams.Receive.SenderClientId;
        SendCurrentStateToClient(senderClientId);
    }

    /// <summary>
    /// Sends one targeted client RPC per light that is on; for example, with two lights on, the
    /// requester receives two calls.
    /// </summary>
    private void SendCurrentStateToClient(ulong targetClientId)
    {
        foreach (var kvp in _lightState)
        {
            if (kvp.Value.State)
            {
                BroadcastToggleLightClientRpc(
                    (int)kvp.Key,
                    kvp.Value.State,
                    NetworkObject.NetworkObjectId,
                    new ClientRpcParams { Send = new ClientRpcSendParams { TargetClientIds = new ulong[] { targetClientId } } }
                );
            }
        }
    }

    public void RequestToggleLight(int typeIndex, bool enable)
    {
        if (IsOwner)
        {
            SendToggleLightServerRpc(typeIndex, enable);
        }
    }

    [ServerRpc]
    private void SendToggleLightServerRpc(int typeIndex, bool enable, ServerRpcParams serverRpcParams = default)
    {
        ulong senderClientId = serverRpcParams.Receive.SenderClientId;
        ulong id = NetworkObject.NetworkObjectId;
        // The server keeps the state, so a client that asks later gets the lights as they are.
        if (_lightState.TryGetValue((VehicleLightType)typeIndex, out var lightState))
            lightState.State = enable;
        // The broadcast goes out even when the type has no entry in _lightState, and receivers
        // then log an error for that type. The sender is excluded, so it does not get its own
        // toggle back.
        BroadcastToggleLightClientRpc(typeIndex, enable, id, GetOtherClients(senderClientId));
    }

    private ClientRpcParams GetOtherClients(ulong sender)
    {
        return new ClientRpcParams
        {
            Send = new ClientRpcSendParams
            {
                TargetClientIds = NetworkManager.ConnectedClientsIds
                    .Where(id => id != sender)
                    .ToArray()
            }
        };
    }

    [ClientRpc]
    private void BroadcastToggleLightClientRpc(int typeIndex, bool enable, ulong sourceObjectId, ClientRpcParams rpcParams = default)
    {
        // The RPC carries the id of the sending object, and a receiver whose own NetworkObjectId
        // differs ignores the call.
        if (NetworkObject.NetworkObjectId != sourceObjectId)
        {
            return;
        }

        var type = (VehicleLightType)typeIndex;

        if (!_lightState.TryGetValue(type, out var vehicleLightState))
        {
            UnityEngine.Debug.LogError($"[{this}] VehicleLightState not defined for type: {type}");
            return;
        }

        RunEmission(vehicleLightState, enable);
        RunLight(type, enable);
    }

    private void RunEmission(VehicleLightState vehicleLightState, bool enable)
    {
        if (_propertyBlock == null)
        {
            return;
        }

        // Reading the block for this material slot before writing keeps values already set there.
        // Passing true writes 1 to the light's ShaderKey property, and false writes 0.
        _vehicleMesh.GetPropertyBlock(_propertyBlock, _lightsMaterialIndex);
        _propertyBlock.SetFloat(vehicleLightState.ShaderKey, enable ? 1 : 0);
        _vehicleMesh.SetPropertyBlock(_propertyBlock, _lightsMaterialIndex);
    }

    private void RunLight(VehicleLightType type, bool enable)
    {
        if (_vehicleLightDescriptor == null)
        {
            _vehicleLightDescriptor = GetComponentInChildren<VehicleLightDescriptor>();
        }

        // Returns when no descriptor is found or it lists no lights for this type; a missing
        // descriptor is searched for again on the next call.
        if (_vehicleLightDescriptor?.lightEntries.TryGetValue(type, out var lightArray) != true)
        {
            return;
        }

        foreach (var light in lightArray)
        {
            light.enabled = enable;
        }
    }
}
