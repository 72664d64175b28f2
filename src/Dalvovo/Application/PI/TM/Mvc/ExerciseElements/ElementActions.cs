using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
    /// <summary>
    /// Changes the time of day; value 0 is the day phase.
    /// </summary>
    public class HourAction : ElementAction
    {
        public HourAction(short id) : base(id) { _values = new string[1]; }
        public override TMActionEnum ActionType => TMActionEnum.Hour;
    }

    /// <summary>
    /// Changes the weather; value 0 is the weather and value 1 its intensity.
    /// </summary>
    public class WeatherAction : ElementAction
    {
        public WeatherAction(short id) : base(id) { _values = new string[2]; }
        public override TMActionEnum ActionType => TMActionEnum.Weather;
    }

    /// <summary>
    /// Shows an image; value 0 names it.
    /// </summary>
    public class ImageAction : ElementAction
    {
        public ImageAction(short id) : base(id) { _values = new string[1]; }
        public override TMActionEnum ActionType => TMActionEnum.Image;
    }

    /// <summary>
    /// Plays an audio clip; value 0 names it.
    /// </summary>
    public class AudioAction : ElementAction
    {
        public AudioAction(short id) : base(id) { _values = new string[1]; }
        public override TMActionEnum ActionType => TMActionEnum.Audio;
    }

    /// <summary>
    /// Plays a video; value 0 names it.
    /// </summary>
    public class VideoAction : ElementAction
    {
        public VideoAction(short id) : base(id) { _values = new string[1]; }
        public override TMActionEnum ActionType => TMActionEnum.Video;
    }

    /// <summary>
    /// Waits; value 0 is the time.
    /// </summary>
    public class TimerAction : ElementAction
    {
        public TimerAction(short id) : base(id) { _values = new string[1]; }
        public override TMActionEnum ActionType => TMActionEnum.Timer;
    }

    /// <summary>
    /// Sends the element along a route; value 0 names the route.
    /// </summary>
    public class RouteAction : ElementAction
    {
        public RouteAction(short id) : base(id) { _values = new string[1]; }
        public override TMActionEnum ActionType => TMActionEnum.Route;
    }

    /// <summary>
    /// Moves the element to another place; value 0 names it.
    /// </summary>
    public class RelocateAction : ElementAction
    {
        public RelocateAction(short id) : base(id) { _values = new string[1]; }
        public override TMActionEnum ActionType => TMActionEnum.Relocate;
    }
}
