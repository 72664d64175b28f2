// The start's input commands, standing for the input devices: `press ACTION_ID [SECONDS]`
// holds the button of a Rewired action (0.1 s by default) and `axis ACTION_ID VALUE` holds its
// axis, both for the current player; `mouse X Y` moves the cursor; `cabin SIGNAL VALUE` sets a
// cabin board signal by its BabelSignal name; `key KEY+KEY [SECONDS]` holds keyboard keys together
// (0.1 s by default).
using System;
using System.Globalization;
using Dalvovo.Application.Services;
using Rewired;
using UnityEngine;

public static class InputCommands
{
    /// <summary>Runs the command if it is an input command; false otherwise.</summary>
    public static bool TryExecute(string verb, string rest)
    {
        var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (verb)
        {
            case "press":
                SimulatedInput.Press(int.Parse(args[0]), args.Length > 1 ? Number(args[1]) : 0.1f);
                return true;
            case "axis":
                SimulatedInput.SetAxis(int.Parse(args[0]), Number(args[1]));
                return true;
            case "mouse":
                SimulatedInput.MoveMouse(Number(args[0]), Number(args[1]));
                return true;
            case "key":
                SimulatedKeyboard.Hold(args.Length > 1 ? Number(args[1]) : 0.1f, Array.ConvertAll(args[0].Split('+'), Enum.Parse<KeyCode>));
                return true;
            case "cabin":
                CabinBoard.Board.Set(Enum.Parse<BabelSignal>(args[0], true).ToString(), Number(args[1]));
                return true;
            default:
                return false;
        }
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
