/*
 * Runs automatic camera switching for one scene. Detector state batches arrive through
 * UpdateDetectorsStatus, each applied on its own thread that first waits for the previous batch,
 * so updates land in arrival order. MonitorStart loads the scene's common views and starts a loop
 * that every 50 ms checks device states, picks a device with GetViewDevice and switches to it with
 * SwitchView, which raises OnSwitchView and may lead to OnEnterTitration. Both threads use the
 * devices and current camera under one lock, and nothing starts outside automatic mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BMD.Api;
using System.Threading;
using Solrovan.Sys;

namespace Solrovan.ManCamSystem.Objects
{
    public class SwitchCameraLogic
    {
        /// <summary>
        /// Loop thread; the loop exits once this field no longer refers to it.
        /// </summary>
        private Thread switchMonitorThread;
        /// <summary>
        /// Starts false, so SwitchMonitorState reads true until MonitorStop has stopped a thread.
        /// </summary>
        private bool stopSwitchMonitorThread;
        private ISceneItem activeScene;
        /// <summary>
        /// Guards device states and the current camera between the loop and the detector update
        /// threads.
        /// </summary>
        private object locker = new object();
        private UsingCamera currentCamera = new UsingCamera();
        /// <summary>
        /// Holds every device the loop chooses from: common views added by MonitorStart and
        /// microphone views added when detectors report.
        /// </summary>
        private CameraControlManager ccm = new CameraControlManager();        

        public event SwitchView OnSwitchView;
        public event EnterTitration OnEnterTitration;

        /// <summary>
        /// Detector update threads in start order; each new one waits for the last entry.
        /// </summary>
        private List<Thread> updateDetectorStateThreadQueue = new List<Thread>();        

        /// <summary>
        /// Records the scene on the current camera; monitoring begins only with MonitorStart.
        /// </summary>
        public SwitchCameraLogic(ISceneItem sceneItem)
        {
            activeScene = sceneItem;
            currentCamera.ActiveSceneId = sceneItem.Id;
        }
        
        public bool SwitchMonitorState
        {
            get { return !stopSwitchMonitorThread; }
        }

        public UsingCamera CurrentCamera
        {
            get { return currentCamera; }
            set { currentCamera = value; }
        }

        public ISceneItem ActiveScene
        {
            get { return activeScene; }
            // Setting a scene with the same Id does nothing. Another scene stops a running loop,
            // swaps the scene and restarts the loop, so the devices are rebuilt from the new
            // scene.
            set
            {                
                ISceneItem item = value;
                if (activeScene != null && item != null && item.Id == activeScene.Id)
                    return;
                bool state = SwitchMonitorState;
                if (state)
                    MonitorStop();
                activeScene = item;
                if (state)
                    MonitorStart();                
            }
        }

        public void AddDevice(IDevice dev)
        {
            ccm.Add(dev);
        }

        public IDevice FindDevice(string deviceId)
        {
            return ccm.Find(deviceId);
        }

        public List<IDevice> FindDevices(string deviceId)
        {
            return ccm.FindAll(deviceId);
        }

        public List<IDevice> FindDevicesByDetectorId(string detectorId)
        {
            return ccm.FindAllByDetectorId(detectorId);
        }        

        /// <summary>
        /// Ignored outside automatic mode.
        /// </summary>
        public void UpdateDetectorsStatus(Dictionary<ICustomItem, DetectorState> micStates)
        {
            if (!currentCamera.AutomaticMode)
                return;
            
            // When every earlier update thread has stopped, the queue is emptied, so it only grows
            // while batches overlap.
            if (!updateDetectorStateThreadQueue.Exists(th => th.ThreadState != ThreadState.Stopped))
                updateDetectorStateThreadQueue.Clear();

            Thread thread = new Thread(new ParameterizedThreadStart(UpdateDetectorsStatusThread));
            thread.Name = "UpdateDetectorsStatusThread";
            Thread prevThread = updateDetectorStateThreadQueue.Count > 0 ? updateDetectorStateThreadQueue[updateDetectorStateThreadQueue.Count - 1] : null;
            List<object> args = new List<object>();
            args.Add(prevThread);
            args.Add(micStates);            
            // Example: with A still running, B starts with A as its predecessor and C with B, so
            // the batches apply in the order A, B, C.
            updateDetectorStateThreadQueue.Add(thread);
            thread.Start(args);
        }

        private void UpdateDetectorsStatusThread(object arg)
        {
            try
            {
                // Arguments come as a two-item list, the previous thread and then the states, as
                // built by UpdateDetectorsStatus.
                List<object> args = (List<object>)arg;

                if (args.Count != 2)
                {
                    DebugLog.DoDbgLog("ManCamSystem", "UpdateDetectorsStatusThread", "args.Count != 2", EVT_LOG_TYPE.ERROR);
                    return;
                }            
                Thread prevThread = (Thread)args[0];
                // Polls every 50 ms until the previous batch has finished, keeping batches in
                // order.
                while (prevThread != null && prevThread.ThreadState != ThreadState.Stopped)                
                    Thread.Sleep(50);                
           
                Dictionary<ICustomItem, DetectorState> micStates = (Dictionary<ICustomItem, DetectorState>)args[1];

                // The lock keeps the switching loop from reading device states in the middle of an
                // update.
                lock (locker)
                {
                    foreach (var micItem in micStates)
                    {
                        List<IDevice> devices = FindDevicesByDetectorId(micItem.Key.Id);
                        // A detector with no device yet gets a microphone view for each device map
                        // the scene assigns to it, created with the reported state, and gets no
                        // further update in this pass.
                        if (devices.Count == 0)
                        {
                            List<DeviceMap> devList = activeScene.GetDevicesForDetector(micItem.Key.Id);
                            foreach (DeviceMap devMap in devList)
                                AddDevice(new MicrophoneView(devMap, micItem.Key, micItem.Value));
                            continue;                            
                        }


                        foreach (IDevice dev in devices)
                        {
                            // Each reported detector resets the switch count of its devices.
                            dev.ResetSwitchCount();
                            // A repeated Activating report for a device already at Activating or a
                            // state ordered after it, or a repeated Deactivating report, is
                            // skipped so the device keeps its progress.
                            if ((dev.State >= DetectorState.Activating && micItem.Value == DetectorState.Activating) ||
                                (dev.State == DetectorState.Deactivating && micItem.Value == DetectorState.Deactivating))
                                continue;
                            
                            dev.UpdateState(micItem.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.DoDbgLog("ManCamSystem", "UpdateDeviceStatus", string.Format("Exception in UpdateDetectorsStatusThread:{0}", ex.Message), EVT_LOG_TYPE.ERROR);
            }

        }

        /// <summary>
        /// Does nothing outside automatic mode. Any running loop is stopped and the device list is
        /// rebuilt from the scene before a new loop starts.
        /// </summary>
        public void MonitorStart()
        {
            if (!currentCamera.AutomaticMode)
                return;

            MonitorStop();                       
            ccm.Clear();
            ViewLogicParam cfg = activeScene.ViewLogicParam;
            List<DeviceMap> camViewList = activeScene.DeviceMapItems;            
            if (camViewList != null)
            {
                foreach (DeviceMap vid in camViewList)
                {
                    if (vid.VirtualDevice == null)
                    {
                            DebugLog.DoDbgLog("ManCamSystem", "MonitorStart", string.Format("Can`t find virtual device for preset {0}", activeScene.Name), EVT_LOG_TYPE.ERROR);
                            continue;
                    }                    
                    // Unset and external sources are not added, and a large view with detectors is
                    // skipped here.
                    if (vid.SourceType == VideoSourceType.NotSet || vid.SourceType == VideoSourceType.ExternalView)
                        continue;
                    if (vid.SourceType == VideoSourceType.LargeView && (vid.DeviceDetectors.Count > 0))
                        continue;
                    AddDevice(new CommonView(vid));
                }                
            }
            else
            {
                DebugLog.DoDbgLog("ManCamSystem", "MonitorStart", string.Format("Can`t find common view camera for preset {0}", activeScene.Name), EVT_LOG_TYPE.ERROR);
                // Without device maps the loop is not started.
                return;
            }

            stopSwitchMonitorThread = false;
            switchMonitorThread = new Thread(SwitchMonitorThreadCycle);
            switchMonitorThread.Name = "SwitchMonitorThread";
            switchMonitorThread.Start();            
        }

        /// <summary>
        /// Waits at most one second for the loop. A loop still running after that exits at its next
        /// locked pass, because the thread field no longer points to it.
        /// </summary>
        public void MonitorStop()
        {
            if (switchMonitorThread != null)
            {                                    
                stopSwitchMonitorThread = true;
                switchMonitorThread.Join(1000);
                switchMonitorThread = null;
            }
        }

        /// <summary>
        /// Acts only when no camera is current. Takes the first common view from the manager, or
        /// failing that the first device, counts a switch for it and makes its virtual device
        /// current.
        /// </summary>
        private void SetDefaultActiveCamera()
        {            
            if (!currentCamera.IsEmpty)
                return;
            List<IDevice> activeCommonViewList = ccm.FindCmnViews();
            if (activeCommonViewList.Count > 0)
            {
                IDevice minDev = activeCommonViewList[0];                
                minDev.SwitchCount++;
                if (minDev.DeviceMap != null && minDev.DeviceMap.VirtualDevice != null)
                    currentCamera.ActiveCameraId = minDev.DeviceMap.VirtualDevice.Id;
            }
            else
            {
                if (ccm.devicesList.Count == 0)
                    return;
                IDevice minDev = ccm.devicesList[0];                
                minDev.SwitchCount++;
                if (minDev.DeviceMap != null && minDev.DeviceMap.VirtualDevice != null)
                    currentCamera.ActiveCameraId = minDev.DeviceMap.VirtualDevice.Id;
            }
        }

        private void SwitchMonitorThreadCycle()
        {
            DateTime switchDt = DateTime.Now;
            // The scene settings are read once, so changes apply only after the loop restarts.
            ViewLogicParam cfg = activeScene.ViewLogicParam;            
            while (!stopSwitchMonitorThread && currentCamera.AutomaticMode)
            {
                Thread.Sleep(50);
                try
                {                    
                    lock (locker)
                    {                        
                        if (switchMonitorThread != Thread.CurrentThread)
                            break;
                        // States are checked on every pass, even while a switch is held back
                        // below.
                        ccm.CheckState(cfg);
                        double deltaTime = (DateTime.Now - switchDt).TotalMilliseconds;

                        if (cfg.IsChangeView)
                        {
                            // With change-view timing on, no switch happens until ChangeView
                            // milliseconds have passed since the last switch or the loop start;
                            // with 3000, for example, passes in the first three seconds only check
                            // states.
                            if (deltaTime < cfg.ChangeView)
                                continue;
                        }
                        
                        DeviceMap activeViewDev = activeScene.GetVirtualDevice(currentCamera.ActiveCameraId);
                        IDevice activeDevice = ccm.FindByMap(activeViewDev);
                                                                    
                        IDevice viewCamera = GetViewDevice(activeDevice);

                        if (cfg.IsSwitchWithCmnView)
                        {
                            // Going from one microphone view to a different one first cuts to the
                            // least switched common view and holds it for MinHoldCmnView
                            // milliseconds. The sleep runs with the lock held, so detector updates
                            // wait until it ends.
                            if (activeDevice is MicrophoneView &&
                                viewCamera is MicrophoneView && 
                                activeDevice != null && viewCamera != null &&
                                activeDevice.Id != viewCamera.Id)
                            {
                                IDevice cmnView = ccm.FindMinCmnView();
                                if (cmnView != null)
                                {
                                    SwitchView(activeDevice, cmnView);
                                    cmnView.SwitchCount++;
                                    Thread.Sleep(cfg.MinHoldCmnView);
                                    // A restart during the hold ends this loop.
                                    if (switchMonitorThread != Thread.CurrentThread)
                                        break;
                                }
                            }
                        }
                                                
                        // A null choice from GetViewDevice makes SwitchView return false, so the
                        // current camera stays.
                        if (SwitchView(activeDevice, viewCamera))
                        {                            
                            viewCamera.SwitchCount++;
                            // Titles need an action. With TitrationSwitchCount N above 1, titles
                            // show only when SwitchCount divided by N in whole numbers is odd: for
                            // N of 2, counts 2 and 3 qualify, while 0, 1, 4 and 5 do not. N of 1
                            // means every switch; N of 0 or less means none.
                            if (!string.IsNullOrEmpty(cfg.TitrationAction))
                            {
                                //тайтры:
                                bool isTitrationCountPair = cfg.TitrationSwitchCount > 1 ? ((viewCamera.SwitchCount / cfg.TitrationSwitchCount) % 2) == 1 : true;
                                if (cfg.TitrationSwitchCount > 0)
                                {
                                    if (isTitrationCountPair && OnEnterTitration != null)
                                    {                                        
                                        // Title text comes from the scene's title item for the
                                        // chosen device's virtual device; an empty text raises no
                                        // event.
                                        DeviceMap dm = FindDeviceMap(viewCamera);
                                        TitrationItem ti = null;
                                        if (dm != null && dm.VirtualDevice != null)
                                            ti = GetTitrationItem(dm.VirtualDevice.Id);
                                        if (ti != null)
                                        {
                                            string titr = ti.ToString();
                                            if (!string.IsNullOrEmpty(titr))
                                                OnEnterTitration(cfg.TitrationAction, titr);
                                        }
                                    }
                                }
                            }
                            
                            // The chosen device is marked as on camera and the hold timer
                            // restarts.
                            viewCamera.UpdateState(DetectorState.MapToCamera);
                            switchDt = DateTime.Now;                            
                        }                                                                                                                  
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.DoDbgLog("ManCamSystem", "SwitchMonitorThreadCycle", string.Format("Exception in SwitchMonitor: {0}", ex.Message), EVT_LOG_TYPE.ERROR);
                }
            }            
        }

        /// <summary>
        /// First title item whose DeviceId is the given virtual device id, or null.
        /// </summary>
        private TitrationItem GetTitrationItem(string camId)
        {
            if (activeScene == null)
                return null;            
            return activeScene.TitrationItems.Find(delegate(TitrationItem x) { return x.DeviceId == camId; });
        }

        /// <summary>
        /// Player views are looked up as detectors, taking the first device map tied to their id;
        /// other devices are looked up by their own id. A null scene or device gives null.
        /// </summary>
        private DeviceMap FindDeviceMap(IDevice device)
        {            
            if (activeScene == null || device == null)
                return null;            

            if (device is PlayerView)
                return activeScene.GetFirstDeviceForDetector(device.Id);
            
            return activeScene.FindDevice(device.Id);                        
        }

        /// <summary>
        /// Returns true only when the current camera changed. A null target, a target with no
        /// device map, or one whose virtual device is already current changes nothing. The old map
        /// passed to OnSwitchView may be null.
        /// </summary>
        private bool SwitchView(IDevice oldActiveDev, IDevice freshActiveDevice)
        {
            if (freshActiveDevice == null)
                return false;

            DeviceMap oldViewDev = FindDeviceMap(oldActiveDev);
            DeviceMap viewDev = FindDeviceMap(freshActiveDevice);

            if (viewDev == null)
                return false;

            if (currentCamera.ActiveCameraId == viewDev.VirtualDevice.Id)
                return false;

            currentCamera.ActiveCameraId = viewDev.VirtualDevice.Id;

            if (OnSwitchView != null)
                OnSwitchView(oldViewDev, viewDev);                     

            return true;
        }

        /// <summary>
        /// Picks the device that should be on screen, or returns null to keep the current one.
        /// Devices already on camera or deactivating are kept while any of them survives priority
        /// selection against waiting and active-switch devices.
        /// </summary>
        private IDevice GetViewDevice(IDevice activeDevice)
        {
            List<IDevice> mappedDeviceList = ccm.FindByState(DetectorState.MapToCamera);
        
            mappedDeviceList.AddRange(ccm.FindByState(DetectorState.Deactivating));        

            if (mappedDeviceList.Count > 0)
            {
                List<IDevice> needMapToCameraDevices = new List<IDevice>(mappedDeviceList);
                needMapToCameraDevices.AddRange(ccm.FindByState(DetectorState.NeedMapToCamera));

                needMapToCameraDevices.AddRange(ccm.FindByState(DetectorState.ActiveSwitch));

                needMapToCameraDevices = CameraControlManager.SelectPriorityDevices(needMapToCameraDevices);
                // A mapped device still among the top choices keeps the current view.
                if (IsDevicesPriorityHigher(mappedDeviceList, needMapToCameraDevices))                
                    return null;
                                                        
                // A higher-ranked waiting device removes the mapped ones from the choice.
                if (needMapToCameraDevices.Count > 0)                
                    mappedDeviceList.Clear();                
            }

            mappedDeviceList.AddRange(ccm.FindByState(DetectorState.NeedMapToCamera));
            mappedDeviceList = CameraControlManager.SelectPriorityDevices(mappedDeviceList);

            if (mappedDeviceList.Count > 0)
            {
                List<IDevice> activeSwitchDevices = new List<IDevice>(mappedDeviceList);
                activeSwitchDevices.AddRange(ccm.FindByState(DetectorState.ActiveSwitch));
                activeSwitchDevices = CameraControlManager.SelectPriorityDevices(activeSwitchDevices);

                //Если в списке активных микрофонов есть камеры с приорететом выше, чем выбранные для переключения
                // то микрофонов мапленых на камеры не должно быть в списке выбранных для переключения
                if (!IsDevicesPriorityHigher(mappedDeviceList, activeSwitchDevices))
                    mappedDeviceList.Clear();
            }


            if (mappedDeviceList.Count == 0)
            {
                // With nothing waiting, the active-switch devices become the candidates.
                mappedDeviceList.AddRange(ccm.FindByState(DetectorState.ActiveSwitch));
                mappedDeviceList = CameraControlManager.SelectPriorityDevices(mappedDeviceList);
            }

            if (mappedDeviceList.Count == 0)
            {
                // With no candidate at all, falls back to the least switched common view.
                IDevice minSwitchCmnDev = ccm.FindMinCmnView();
                return minSwitchCmnDev;
            }

            if (mappedDeviceList.Count == 1)
                return mappedDeviceList[0];

            // A player view at the head of the list wins outright, followed by any deactivating
            // device.
            if (mappedDeviceList[0] is PlayerView)
                return mappedDeviceList[0];

            IDevice device = mappedDeviceList.Find(dev => dev.State == DetectorState.Deactivating);

            if (device != null)
                return device;

            // The device on screen now is not picked again.
            mappedDeviceList.RemoveAll(dev => activeDevice != null && activeDevice.Id == dev.Id);

            // When no candidate maps to a source other than a common view, only CommonView
            // instances are kept and the least switched of them is returned.
            if (!mappedDeviceList.Exists(dev => 
            {
                DeviceMap map = FindDeviceMap(dev);
                if (map == null)
                    return false;
                return map.SourceType != VideoSourceType.CommonView;
            }))
            {
                List<IDevice> resultList = mappedDeviceList.FindAll(item =>
                {
                    if (!(item is CommonView))
                        return false;
                    return true;
                });                               
                return GetSwitchCountDevice(resultList, true);
            }
            else
            {                               
                if (mappedDeviceList.Count == 1)
                    return mappedDeviceList[0];
                // Otherwise devices with the same source type as the current one are left out, so
                // the view changes kind, and the least switched of the rest is returned; an empty
                // list gives null.
                List<IDevice> resultList = mappedDeviceList.FindAll(item =>
                {
                    if (activeDevice != null && activeDevice.DeviceMap != null && item.DeviceMap != null &&
                        item.DeviceMap.SourceType == activeDevice.DeviceMap.SourceType)
                        return false;
                    return true;
                });
                return GetSwitchCountDevice(resultList, true);
            }                            
        }

        /// <summary>
        /// Linear scan that returns the least switched device, or the most switched one when the
        /// flag is false. Ties keep the earlier device, and an empty list gives null. Example:
        /// counts 3, 1, 1 with true return the second device.
        /// </summary>
        public IDevice GetSwitchCountDevice(List<IDevice> devices, bool minSwitchCount)                
        {
            IDevice result = null;
            foreach (IDevice dev in devices)                            
            {                                                
                if (result == null)
                    result = dev;
                else
                {
                    if (minSwitchCount)
                        result = result.SwitchCount > dev.SwitchCount ? dev : result;
                    else
                        result = result.SwitchCount < dev.SwitchCount ? dev : result;
                }
            }       
            return result;
        }

        /// <summary>
        /// True when any device in the first list has the same Id as one in the second; callers
        /// pass the second list after priority selection.
        /// </summary>
        private bool IsDevicesPriorityHigher(List<IDevice> checkDevices, List<IDevice> allDevices)
        {                        
            return checkDevices.Exists((curDev) =>
            {
                return allDevices.Exists((nextDev) =>
                {
                    return curDev.Id == nextDev.Id;                        
                });                
            });
        }        
    }
}
