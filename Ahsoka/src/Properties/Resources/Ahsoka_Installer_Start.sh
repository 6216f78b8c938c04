#!/bin/sh
if [ -x "${FieldInstallerFolder}/${ExecCommand}" ]; then
  cd "${FieldInstallerFolder}"
else
  cd "${FactoryInstallerFolder}"
fi
exec "./${ExecCommand}"
