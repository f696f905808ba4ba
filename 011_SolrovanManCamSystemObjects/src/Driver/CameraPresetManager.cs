using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Solrovan.Sys;

namespace Solrovan.ManCamSystem.Objects.Driver
{
    /// <summary>
    /// The presets of one camera, kept as a data-contract file in the host's data folder
    /// (camera_presets/camera_&lt;id&gt;.xml). A preset saved with an empty id gets the next free
    /// number; one with a known id replaces the stored one. Presets is a list of IDevicePreset, so
    /// that the array the service returns is one (Mono's serializer fails on a T[] in its place).
    /// </summary>
    public class CameraPresetManager<T> : IDisposable where T : IDevicePreset
    {
        private readonly string fileName;
        private readonly DataContractSerializer serializer = new DataContractSerializer(typeof(List<IDevicePreset>), new[] { typeof(T) });

        public CameraPresetManager(string cameraId)
        {
            fileName = Path.Combine(Configuration.GetCurrentRootPath(), "camera_presets", "camera_" + cameraId + ".xml");
            Presets = new List<IDevicePreset>();
        }

        public int MaxAvailablePresets
        {
            get { return 16; }
        }

        public List<IDevicePreset> Presets { get; private set; }

        public void LoadPresets()
        {
            lock (this)
            {
                if (!File.Exists(fileName))
                {
                    Presets = new List<IDevicePreset>();
                    return;
                }
                using (FileStream file = File.OpenRead(fileName))
                    Presets = (List<IDevicePreset>)serializer.ReadObject(file);
            }
        }

        public void UpdatePreset(T preset)
        {
            lock (this)
            {
                int index = Presets.FindIndex(x => x.Id == preset.Id);
                if (index >= 0)
                    Presets[index] = preset;
                else if (Presets.Count < MaxAvailablePresets)
                {
                    if (string.IsNullOrEmpty(preset.Id))
                        preset.Id = NextId();
                    Presets.Add(preset);
                }
                Save();
            }
        }

        public void RemovePreset(IDevicePreset preset)
        {
            lock (this)
            {
                Presets.RemoveAll(x => x.Id == preset.Id);
                Save();
            }
        }

        public void ClearAll()
        {
            lock (this)
            {
                Presets.Clear();
                Save();
            }
        }

        public void Dispose()
        {
        }

        private string NextId()
        {
            int id = 1;
            while (Presets.Exists(x => x.Id == id.ToString()))
                id++;
            return id.ToString();
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (FileStream file = File.Create(fileName))
                serializer.WriteObject(file, Presets);
        }
    }
}
