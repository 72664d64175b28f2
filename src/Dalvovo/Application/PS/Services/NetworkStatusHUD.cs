using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

namespace Dalvovo.Application.PS.Services
{
    public class NetworkStatusHUD : MonoBehaviour
    {
        public Text statusText; // Referencia al elemento de texto en la UI.

        private bool _isVisible = false; // Estado de visibilidad del HUD.

        void OnEnable()
        {
            // Asegurar que el HUD no se destruya al cambiar de escena
            DontDestroyOnLoad(transform.root.gameObject);

            // Suscribirse a los eventos de conexión/desconexión del NetworkManager
            if (NetworkManager.Singleton != null && NetworkManager.Singleton.IsListening)
            {
                NetworkManager.Singleton.OnClientConnectedCallback += OnClientConnected;
                NetworkManager.Singleton.OnClientDisconnectCallback += OnClientDisconnected;
            }
            statusText.gameObject.SetActive(_isVisible);
        }

        void OnDisable()
        {
            // Desuscribirse para evitar errores si se desactiva el script
            if (NetworkManager.Singleton != null)
            {
                NetworkManager.Singleton.OnClientConnectedCallback -= OnClientConnected;
                NetworkManager.Singleton.OnClientDisconnectCallback -= OnClientDisconnected;
            }
        }

        private void Update()
        {
            // Toggle de visibilidad al presionar Ctrl + H
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.H))
            {
                ToggleVisibility();
            }

            // Actualizar el texto solo si es visible
            if (_isVisible)
            {
                UpdateStatusText();
            }
        }

        void ToggleVisibility()
        {
            _isVisible = !_isVisible;
            statusText.gameObject.SetActive(_isVisible);

            if (_isVisible)
            {
                UpdateStatusText();
            }
        }

        void UpdateStatusText()
        {
            // Verificar si NetworkManager está activo
            if (NetworkManager.Singleton != null && (NetworkManager.Singleton.IsClient || NetworkManager.Singleton.IsServer))
            {
                string role = NetworkManager.Singleton.IsServer ? "Server" : "Client";
                // Local time minus server time, in milliseconds. On a host both come from the same
                // clock, so the value is near zero.
                float latency = (float)((NetworkManager.Singleton.LocalTime.Time - NetworkManager.Singleton.ServerTime.Time) * 1000);

                // Obtener datos de rendimiento mediante reflexión (evitamos dependencias fuertes)
                string trafficData = GetTrafficData();

                statusText.text = $"{role}\n" +
                                  $"Latency: {latency:F2} ms\n" +
                                  // Only the server may read the connected clients.
                                  $"Connected Clients: {(NetworkManager.Singleton.IsServer ? NetworkManager.Singleton.ConnectedClientsList.Count.ToString() : "N/A")}\n" +
                                  $"Server Time: {NetworkManager.Singleton.ServerTime.Time:F2}\n" +
                                  $"{trafficData}";
            }
            else if (NetworkManager.Singleton != null && !NetworkManager.Singleton.IsClient && !NetworkManager.Singleton.IsServer)
            {
                statusText.text = "Not connected";
            }
            else
            {
                statusText.text = "NetworkManager not initialized";
            }
        }

        string GetTrafficData()
        {
            var networkTransport = NetworkManager.Singleton.NetworkConfig.NetworkTransport;
            // Properties are looked up by name through reflection. A transport without a Stats
            // property, or with differently named ones, yields the fallback text or empty values.
            var stats = networkTransport.GetType().GetProperty("Stats")?.GetValue(networkTransport);

            if (stats == null)
            {
                return "No traffic data available";
            }

            return $"Sent: {stats.GetType().GetProperty("SentBytes")?.GetValue(stats)} bytes\n" +
                   $"Received: {stats.GetType().GetProperty("ReceivedBytes")?.GetValue(stats)} bytes";
        }

        void OnClientConnected(ulong clientId)
        {
            Debug.Log($"Client connected: {clientId}");
        }

        void OnClientDisconnected(ulong clientId)
        {
            Debug.Log($"Client disconnected: {clientId}");
        }
    }
}
