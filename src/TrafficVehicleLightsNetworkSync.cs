using System.Collections.Generic;
using Dalvovo.Application.PS.Services;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Controlador de red para sincronizar el estado de las luces del vehículo usando Netcode for GameObjects.
/// </summary>
[RequireComponent(typeof(TrafficVehicleLightsComponent))]
public class TrafficVehicleLightsNetworkSync : NetworkBehaviour
{

    private TrafficVehicleLightsComponent _trafficVechileLights;

    /// <summary>
    /// Only the host broadcasts; on clients the call returns without effect.
    /// </summary>
    public void SendUpdate(int typeIndex, bool enable)
    {
        if (!IsHost)
            return;

        UpdateLightFromNetworkClientRpc(typeIndex, enable);
    }

    public override void OnNetworkSpawn()
    { 
        base.OnNetworkSpawn();

        _trafficVechileLights = GetComponent<TrafficVehicleLightsComponent>();

        // Late-joining clients request the current state; only the host listens for local changes,
        // and it relays them to clients.
        if (!IsHost && IsClient)
        {
            var netObjectId = NetworkObject.NetworkObjectId;

            RequestInitialLightsStateServerRpc(netObjectId);
        }
        else if (IsHost)
        {
            AddListeners();
        }
    }

    override public void OnNetworkDespawn()
    {
        // Runs for both roles, so listener removal has to cope with a client that never
        // subscribed.
        _trafficVechileLights?.ShutDown();
        RemoveListeners();
        base.OnNetworkDespawn();
    }
    
    #region Netcode RPC

    private void AddListeners()
    {
        _trafficVechileLights.onUpdateLightFromNetwork += SendUpdate;
    }

    private void RemoveListeners()
    {
        _trafficVechileLights.onUpdateLightFromNetwork -= SendUpdate;
    }

    /// <summary>
    /// ServerRpc invocado por el cliente (unirse):
    /// El servidor responde con estados actuales de luces
    /// </summary>
    /// <param name="netObjectId"></param>
    /// <param name="rpcParams"></param>
    [ServerRpc(RequireOwnership = false)]
    private void RequestInitialLightsStateServerRpc(ulong netObjectId, ServerRpcParams rpcParams = default)
    {
        var targetClientId = rpcParams.Receive.SenderClientId;

        if (!NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(netObjectId, out var netObject))
        {
            Debug.LogWarning($"[TrafficSync] No se encontró objeto con ID {netObjectId}");
            return;
        }

        // One slot per enum value, indexed by the enum's integer value; lights absent from
        // LightState stay false.
        var lightBoolStates = new bool[System.Enum.GetValues(typeof(VehicleLightType)).Length];

        foreach (var key in _trafficVechileLights.LightState)
        {
            lightBoolStates[(int)key.Key] = key.Value.State;
        }

        // Sent to every client carrying the requester's id; the receivers filter on it.
        SendInitialLightStateClientRpc(lightBoolStates, targetClientId);
    }

    /// <summary>
    /// ClientRpc ejecutado por el servidor cuando se envía el estado inicial de las luces a un cliente nuevo.
    /// </summary>
    /// <param name="lightStates">Arreglo de estados de las luces en el orden en que fueron registradas.</param>
    /// <param name="targetClientId">ID del cliente que debe recibir esta respuesta.</param>
    [ClientRpc]
    private void SendInitialLightStateClientRpc(bool[] lightStates, ulong targetClientId)
    {
        // El host YA tiene la info — no hace falta deserializar ni reconstruir nada
        if (IsHost) return;
        
        // Si no soy este cliente, descartamos
        // Este ClientRpc se enviará a TODOS los clientes. 
        // Si solo queremos que lo reciba el nuevo cliente, solo ponemos a ese único clientId en la lista de envío del ClientRpcParams.
        if (NetworkManager.Singleton.LocalClientId != targetClientId)
        {
            return;
        }

        var lightDictionary = _trafficVechileLights?.LightState;
        // Reconstruir el diccionario con el arreglo recibido
        var rebuilded = new Dictionary<VehicleLightType, VehicleLightState>();

        // The array is indexed by the enum value, as the server filled it.
        foreach (var entry in lightDictionary)
        {
            VehicleLightType type = entry.Key;
            VehicleLightState oldState = entry.Value;

            // Keeps the client's own shader key and takes only the on/off state from the host.
            rebuilded[type] = new VehicleLightState(oldState.ShaderKey, lightStates[(int)type]);
        }

        _trafficVechileLights?.InitializeClient(rebuilded);
    }

    /// <summary>
    /// ClientRpc enviado por el host para sincronizar un cambio de luz con todos los clientes.
    /// </summary>
    /// <param name="typeIndex">Índice de tipo de luz</param>
    /// <param name="enable">Estado (encendida/apagada)</param>
    [ClientRpc]
    public void UpdateLightFromNetworkClientRpc(int typeIndex, bool enable)
    {
        // The host already applied the change locally before broadcasting it.
        if (IsHost) return;
        // The index is the integer value of VehicleLightType, matching the sender's cast.
        var lightType = (VehicleLightType)typeIndex;
        _trafficVechileLights?.SetLightStateClient(lightType, enable);
    }
    #endregion
}
