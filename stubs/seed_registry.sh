#!/bin/sh
# Seeds Mono's registry (HKEY_CLASSES_ROOT, in the machine store of Mono's file-backed registry)
# with the Windows default values that ImageGeter's IconLoader reads. Values already there are kept.
store="${MONO_REGISTRY_PATH:-/etc/mono/registry}/ClassesRoot"
seed() {
    dir="$store/$(echo "$1" | tr 'A-Z' 'a-z')"
    [ -f "$dir/values.xml" ] && return 0
    mkdir -p "$dir" && printf '<values>\n<value name=""\ntype="expand">%s</value>\n</values>\n' "$2" > "$dir/values.xml"
}
seed Folder/DefaultIcon '%SystemRoot%\System32\shell32.dll,3'
seed Directory/DefaultIcon '%SystemRoot%\System32\shell32.dll,3'
seed Drive/DefaultIcon '%SystemRoot%\System32\shell32.dll,8'
seed AudioCD/DefaultIcon '%SystemRoot%\System32\shell32.dll,40'
seed Briefcase/DefaultIcon '%SystemRoot%\System32\syncui.dll,0'
