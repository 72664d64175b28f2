// Stand-in for Enviro.EnviroManager (Enviro 3 sky and weather): the scene's sky manager with its
// time module (date and time of day), weather module (the current weather type)
// and the cameras it renders for (the main one and additional ones). Nothing is rendered: the
// state is kept for whoever reads it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Enviro
{
    public class EnviroManager : MonoBehaviour
    {
        private static EnviroManager _instance;

        /// <summary>The live manager of the scene (null when there is none).</summary>
        public static EnviroManager instance
        {
            get
            {
                if (_instance == null) _instance = FindAnyObjectByType<EnviroManager>();
                return _instance;
            }
        }

        public EnviroTimeModule Time = new EnviroTimeModule();
        public EnviroWeatherModule Weather = new EnviroWeatherModule();

        /// <summary>The main camera.</summary>
        public Camera Camera;
        public List<EnviroCamera> additionalCameras = new List<EnviroCamera>();

        private void Awake() => _instance = this;

        private void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }

        public void AddAdditionalCamera(Camera camera, bool renderEffects)
        {
            additionalCameras.Add(new EnviroCamera { camera = camera, renderEffects = renderEffects });
        }
    }

    [Serializable]
    public class EnviroCamera
    {
        public Camera camera;
        public bool renderEffects;
    }

    /// <summary>Date and time of day.</summary>
    [Serializable]
    public class EnviroTimeModule
    {
        public int seconds;
        public int minutes;
        public int hours;
        public int days = 1;
        public int months = 1;
        public int years = 1;

        public void SetDateTime(int sec, int min, int hours, int day, int month, int year)
        {
            seconds = sec;
            minutes = min;
            this.hours = hours;
            days = day;
            months = month;
            years = year;
        }
    }

    /// <summary>The weather types of the scene and the weather it changes to.</summary>
    [Serializable]
    public class EnviroWeatherModule
    {
        public EnviroWeatherType targetWeatherType;

        public void ChangeWeather(EnviroWeatherType type)
        {
            targetWeatherType = type;
        }
    }
}
