#!/usr/bin/env bash
# Stand-in for the product's Windows installer package. It copies the built program into an
# install folder and writes what that package writes in the registry (Mono's registry here):
# InstallPath under HKEY_CURRENT_USER\Software\CALTEVEX Communications\TG Driver, and the
# product's Uninstall entry (ProductGuid, DisplayVersion) under HKEY_LOCAL_MACHINE. It puts the
# driver's Setup.exe stand-in where MeldariaInstaller looks for it and runs MeldariaInstaller
# through Mono's installutil; --uninstall runs MeldariaInstaller.Uninstall (through the csharp
# shell: Mono's installutil /u calls Install) and removes what the install wrote.
#   bash stubs/install.sh [folder]               (default /opt/meldaria)
#   bash stubs/install.sh --uninstall [folder]
set -euo pipefail
uninstall=false
if [ "${1:-}" = "--uninstall" ]; then uninstall=true; shift; fi
root=$(cd "$(dirname "$0")/.." && pwd)
dir=${1:-/opt/meldaria}
guid='{39C25432-BADE-4B06-A417-FF568E8AC976}'
user_key='HKEY_CURRENT_USER\\Software\\CALTEVEX Communications\\TG Driver'
uninstall_key='Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall'
# MeldariaInstaller runs Setup.exe from Program Files\CALTEVEX Communications\TG Driver; Mono's
# Program Files is the empty string, so that folder is taken from the working directory.
driver_dir='CALTEVEX Communications/TG Driver'
installutil=/usr/lib/mono/4.5/installutil.exe

if $uninstall; then
    cd "$dir"
    csharp -r:"$dir/Meldaria.exe" -r:System.Configuration.Install \
        -e 'new Meldaria.MeldariaInstaller().Uninstall(new System.Collections.Hashtable());'
    csharp -e "Microsoft.Win32.Registry.LocalMachine.CreateSubKey(\"$uninstall_key\").DeleteSubKeyTree(\"$guid\", false);
Microsoft.Win32.Registry.CurrentUser.CreateSubKey(\"Software\\\\CALTEVEX Communications\\\\TG Driver\").DeleteValue(\"InstallPath\", false);"
    cd /
    rm -rf "$dir"
    echo "uninstalled from $dir"
    exit 0
fi

dotnet build "$root/src/Meldaria.csproj" -c Release -nologo -v q
mkdir -p "$dir/$driver_dir"
cp -r "$root/src/bin/Release/net48/." "$dir/"
cp "$root/stubs/Setup.exe" "$dir/$driver_dir/Setup.exe"
version=$(monodis --assembly "$dir/Meldaria.exe" | awk '/^Version:/ { print $2 }')
csharp -e "Microsoft.Win32.Registry.SetValue(\"$user_key\", \"InstallPath\", \"$dir\");
var entry = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(\"$uninstall_key\\\\$guid\");
entry.SetValue(\"ProductGuid\", \"$guid\"); entry.SetValue(\"DisplayVersion\", \"$version\"); entry.Close();"
cd "$dir"
mono "$installutil" Meldaria.exe
echo "installed in $dir (version $version)"
