// Stands in for the host application: it serves the camera-control service (011's
// CameraControlDriver) as a WCF duplex service on a loopback net.tcp address, for the cameras
// listed in Host.exe.config.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using Solrovan.ManCamSystem.Objects.Driver;

namespace SolrovanHost
{
    public sealed class CameraService : IDisposable
    {
        /// <summary>
        /// The service for the cameras of the settings, or null when none is listed: CameraService
        /// is its address (net.tcp://127.0.0.1:PORT/NAME), Camera1, Camera2, ... are the cameras
        /// as VideoDevice fields, "Id=1;Name=Studio;ProtocolType=Visca;ConnectionType=Tcp;IpAddress=127.0.0.1;Port=5678".
        /// </summary>
        public static CameraService Open(HostEnvironment env)
        {
            var devices = new List<VideoDevice>();
            for (int i = 1; env.Settings["Camera" + i] != ""; i++)
                devices.Add(ParseDevice(env.Settings["Camera" + i]));
            return devices.Count == 0 ? null : new CameraService(env, env.Settings["CameraService"], devices);
        }

        public static VideoDevice ParseDevice(string fields)
        {
            var device = new VideoDevice();
            foreach (string field in fields.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = field.Split(new[] { '=' }, 2);
                var property = TypeDescriptor.GetProperties(device)[pair[0].Trim()];
                property.SetValue(device, property.Converter.ConvertFromInvariantString(pair[1].Trim()));
            }
            return device;
        }

        public CameraService(HostEnvironment env, string address, List<VideoDevice> devices)
        {
            Driver = new CameraControlDriver(new PluginSite(env, typeof(CameraControlDriver)), devices);
            Host = new ServiceHost(Driver);
            Host.AddServiceEndpoint(typeof(IDeviceDriver), new NetTcpBinding(SecurityMode.None), address);
            Host.Open();
        }

        public CameraControlDriver Driver { get; private set; }
        public ServiceHost Host { get; private set; }

        public void Dispose()
        {
            Host.Abort();
            Driver.Dispose();
        }
    }
}
