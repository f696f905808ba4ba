/*
 * Contracts for media devices, files and samples. A manager lists and creates devices, opens
 * sample sources from files or media elements, creates destination files, and builds samples over
 * a set of stream descriptions. A sample carries an audio position, a duration and a list of
 * buffers. Sources hand samples out, and destinations take streams and samples and have Start and
 * Stop. Processors and detectors also take samples and have Start and Stop, and a detector passes
 * log lines and defects to its result object.
 */
using System;
using System.Collections.Generic;
namespace Solrovan.SolrovanMedia
{
	public interface IDmManager
	{
		List<IDmDeviceInfo> GetMediaDevicesInfo();
		IDmDevice CreateMediaDevice(IDmDeviceInfo info);
		IDmSample CreateMediaSample(IEnumerable<IDmStreamInfo> streams);
		void DeleteMediaDevice(IDmDevice device);

		IDmSampleSrc OpenMediaFile(string file);
		IDmSampleDst CreateMediaFile(string file);
		IDmSampleSrc OpenMediaElem(IMediaElem elem);
	}
	public interface IDmSample
	{
		DmTime AudioPosition { get; set; }
		DmTime AudioDuration { get; set; }
		List<IDmBuffer> Buffers { get; }

	}
	
	public interface IDmSampleSrc : IDisposable
	{
		DmTime Duration { get; }
		List<IDmStreamInfo> Streams { get; }

		/// <summary>
		/// The caller supplies the sample object to be filled. That object can come from
		/// IDmManager.CreateMediaSample built over this source's Streams.
		/// </summary>
		bool GetMediaSample(IDmSample ms);
	}
	public interface IDmSampleDst: IDisposable
	{
		List<IDmStreamInfo> Streams { get; }

		/// <summary>
		/// Takes two stream descriptions, an input one and an output one, for each stream added.
		/// </summary>
		bool AddStream(IDmStreamInfo in_stream_info, IDmStreamInfo out_stream_info);
		bool SetMediaSample(IDmSample ms);
		bool Start();
		bool Stop();
	}
	public interface IDmSampleProcessor
	{
		void Start();
		void SetMediaSample(IDmSample ms);
		void Stop();
	}
	public interface IDmSampleDetector : IDmSampleProcessor
	{
		IDmSampleDetectResult Result { get; set; }

	}
	public interface IDmSampleSeeker
	{
		DmTime Position { get; set; }
		DmTime Duration { get; set; }
	}
	public interface IDmSampleDetectResult
	{
		void AddLog(string description);
		void DefectDetected(IDmSampleDetectDefect defect);
	}
	/// <summary>
	/// Extends INotifyPropertyChanged, so listeners can follow a defect whose getters, such as
	/// Complete, change after it is reported.
	/// </summary>
	public interface IDmSampleDetectDefect : System.ComponentModel.INotifyPropertyChanged
	{
		EDmSampleDetectResult Result { get; }
		DmTime Position { get; }
		DmTime Duration { get; }
		bool Complete { get; }
		string Description { get; }
	}
	public interface IDmStreamInfo
	{
		IDmFormat Format { get; }
		IDmInfo Info { get; }

	}

	

	public interface IDmVideoFormat : IDmFormat, IDisposable
	{
		int FramesPerSec { get; set; }
		int Width { get; set; }
		int Height { get; set; }

	} 
}
