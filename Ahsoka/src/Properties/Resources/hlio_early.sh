#!/bin/sh
# Early hardware I/O set-up before the application starts.
exit 0
