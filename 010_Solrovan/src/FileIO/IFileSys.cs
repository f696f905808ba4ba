using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Solrovan.FileIO
{
    /// <summary>
    /// Flag values match the Win32 MoveFileEx flags, so they can be passed through unchanged.
    /// </summary>
    [Flags]
    public enum MoveFileFlags : uint
    {
        MOVEFILE_REPLACE_EXISTING = 1,
        MOVEFILE_COPY_ALLOWED = 2,
    }

    
    /// <summary>
    /// Values match the Win32 FILE_SHARE flags and combine by bitwise OR.
    /// </summary>
    [Flags]
    public enum EFileShare : uint
    {
        FILE_SHARE_READ = 1,
        FILE_SHARE_WRITE = 2,
        FILE_SHARE_DELETE = 4,
    }
    /// <summary>
    /// GENERIC_READ is the top bit, which is why the enum is uint rather than int.
    /// </summary>
    [Flags]
    public enum EFileAccess : uint
    {
        GENERIC_READ = 0x80000000,
        GENERIC_WRITE = 0x40000000,
    }

    /// <summary>
    /// Bit flags for how a possibly remote file is reached; combine with bitwise OR.
    /// </summary>
    [Flags]
    public enum OpenFileFlags : uint
    {
        openLocalCopy =     1,// copy shared file to local temp folder before using;
        openMappedPath =    2,// file name should be scanned and mapped: local path to UNC path 
        openOriginal =      4,// open original file, not local copy or long name  
        openAvailable =     8,// open if available in the time interval
        openDiffRemote = 16

    }

    /// <summary>
    /// Values match the Win32 CreateFile creation dispositions, 1 to 5.
    /// </summary>
    public enum EFileMode : uint
    {
        CREATE_NEW = 1,         //Creates a new file. The function fails if a specified file exists.
        CREATE_ALWAYS = 2,      //Creates a new file, always.
                                //If a file exists, the function overwrites the file, clears the existing attributes, combines the specified file attributes, 
                                //and flags with FILE_ATTRIBUTE_ARCHIVE, but does not set the security descriptor that the SECURITY_ATTRIBUTES structure specifies.
        OPEN_EXISTING = 3,      //Opens a file or device, only if it exists.
        OPEN_ALWAYS = 4,        //Opens a file, always.
                                //If a file does not exist, the function creates a file as if dwCreationDisposition is CREATE_NEW.
        TRUNCATE_EXISTING = 5,  //Opens a file and truncates it so that its size is 0 (zero) bytes. The function fails if the file does not exist.
    }

    /// <summary>
    /// Same origins as the Win32 SetFilePointer move methods.
    /// </summary>
    public enum ESeekOrigin : uint
    {
        FILE_BEGIN = 0,
        FILE_CURRENT = 1,
        FILE_END = 2,
    }


    public interface IFSHandle
    {
        bool IsOpen();
        void Close();
        /// <summary>
        /// Returns the error code of the last failed call on this handle.
        /// </summary>
        uint GetLastError();
    }
    public interface IFileHandle : IFSHandle
    {
        /// <summary>
        /// A true result with read below to_read, or read at 0, means end of file.
        /// </summary>
        bool Read(byte[] buffer, uint to_read, out uint read);
        bool Write(byte[] buffer, uint to_write, out uint written);
        bool Flush();
        /// <summary>
        /// Returns the new position; SetPointer(0, FILE_CURRENT) reads the current one.
        /// </summary>
        Int64 SetPointer(Int64 distance, ESeekOrigin method);
        Int64 GetSize();
        bool SetEnd();
        bool Lock(bool exclusive);
        bool TryLock(bool exclusive);
        bool Unlock();

        Int64 GetLastWriteTime();
        /// <summary>
        /// A value of -1 leaves that time unchanged.
        /// </summary>
        bool SetFileTimes(Int64 creation = -1, Int64 access = -1, Int64 write = -1);
        bool GetFileTimes(out Int64 creation, out Int64 access, out Int64 write);

        FileAttributes GetFileAttribs();
    }

    /// <summary>
    /// Disposable file system front end that can also reach files on remote TCP servers.
    /// </summary>
    public interface IFileSys : IDisposable
    {
        FileAttributes GetFileAttribs(string file_name);
        bool SetFileAttribs(string file_name, FileAttributes attributes);

        bool DelFile(string file_name);
        bool MovFile(string old_file_name, string new_file_name);

        bool MovFileEx(string old_file_name, string new_file_name, MoveFileFlags flags);
        bool CreateDir(string file_name);
        bool CheckPathAndCreateDirs(string path_to_create);

        /// <summary>
        /// The timeout is used with openAvailable, waiting for the file to become available; 0 is
        /// the default.
        /// </summary>
        Int64 GetLastWriteTime(string file_name, uint timeout = 0, OpenFileFlags oflags = OpenFileFlags.openOriginal | OpenFileFlags.openAvailable);
        bool GetFileTimes(string file_name, out Int64 create_tm, out Int64 access_tm, out Int64 write_tm, uint timeout = 0, OpenFileFlags oflags = OpenFileFlags.openOriginal | OpenFileFlags.openAvailable);
        bool SetFileTimes(string file_name, Int64 create_tm, Int64 access_tm, Int64 write_tm, uint timeout = 0, OpenFileFlags oflags = OpenFileFlags.openOriginal | OpenFileFlags.openAvailable);

        Int64 GetFileSize(string file_name, uint timeout = 0);

        bool IsExistingFile(string file_name);
        bool IsExistingDir(string file_name);

        /// <summary>
        /// By default the path is mapped to UNC and the original file is opened when available.
        /// </summary>
        IFileHandle OpenFile(string file_name, EFileAccess dwDesiredAccess, EFileShare dwShareMode, EFileMode dwCreationDisposition, FileAttributes dwFlagsAndAttributes = FileAttributes.Normal, uint timeout = 0, OpenFileFlags oflags = OpenFileFlags.openMappedPath | OpenFileFlags.openOriginal | OpenFileFlags.openAvailable);

        /// <summary>
        /// The first match is written into res; later matches come from FindNext on the handle.
        /// </summary>
        IFindHandle OpenFileFinder(string file_name, FindData res);

        /// <summary>
        /// Registers a remote server; RemoveTcpFileSystems drops every one registered.
        /// </summary>
        int AddTcpFileSystem(TcpFsCreateData remote_server_info);
        bool RemoveTcpFileSystems();
    }

    public interface IFindHandle : IFSHandle
    {
        bool FindNext(FindData info);
    }
}
