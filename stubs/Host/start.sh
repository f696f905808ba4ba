#!/bin/sh
# The start: the SQL Server stand-in on the port that App.config's MdbConnectionString names, then
# the host stand-in; the SQL Server stand-in stops when the host exits.
cd "$(dirname "$0")/../.."
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe 14330 stubs/SqlServer/bin/Debug/net48/mediaplanner.db \
    stubs/SqlServer/host-schema.sql 005_MediaPlanner/sql/mediaplanner.sql &
sql=$!
MONO_IOMAP=all mono stubs/Host/bin/Debug/net48/Host.exe "$@"
kill $sql
