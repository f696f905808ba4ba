/*
 * Declares the value sets shared by the camera driver contract, the VISCA packet helper and their
 * callers: protocol and connection kinds, power state, the camera functions, and the callback's
 * commands and results.
 */
namespace Solrovan.ManCamSystem.Objects.Driver
{
    public enum CameraProtocolType { Visca, Vaddio, Panasonic }

    /// <summary>
    /// Tcp: VideoDevice.IpAddress and Port (a port number); Com: Port is the serial port name.
    /// </summary>
    public enum CameraConnectionType { Tcp, Com }

    public enum State { Off, On }

    public enum StateMode { None }

    public enum CameraIrisType { Auto, Manual, Up, Down }

    public enum CameraShutterType { Auto }

    public enum CameraGainType { Auto }

    public enum CameraFocusType { Auto, Manual, Up, Down, Stop }

    public enum CameraWhiteBalanceType { Auto }

    public enum CameraZoomType { In, Out, Stop }

    /// <summary>
    /// In PrepareMovePacket, Home sends its own 01 06 04, and Stop drives both axes with code 03.
    /// </summary>
    public enum CameraMoveType { Home, Up, Down, Left, Right, UpLeft, UpRight, DownLeft, DownRight, Stop }

    public enum CameraEngineType { Pan, Tilt, ZoomSpeed, FocusSpeed, ApertureValue, IrisValue, FocusValue, ZoomValue }

    public enum DeviceCommand { RefreshCameraList, SetCamera, Iris, Focus, RefreshPresetsList }

    public enum DeviceCommandResult { CommandComplete }

    public enum ValueChangeType { Increment, Decrement }
}
