EXE = src/bin/NetworkTest.exe
PRUEBAS = src/bin/NetworkTest.Tests.dll
RED = ip link set lo up; ip addr del 127.0.0.1/8 dev lo; ip addr add 127.0.0.1/32 dev lo; \
	ip link add v0 type veth peer name v1; ip link set v0 up; ip link set v1 up; \
	sysctl -qw net.ipv4.conf.all.route_localnet=1 net.ipv4.conf.v0.route_localnet=1; ip route add 127.0.0.2 dev v0

.PHONY: all build test run

all: build stubs/libwinmm.DLL.so

build:
	xbuild /nologo /verbosity:quiet src/NetworkTest.csproj

stubs/libwinmm.DLL.so: stubs/winmm.c
	gcc -shared -fPIC -o $@ $<

test: all
	mcs -target:library -pkg:nunit -r:System.Windows.Forms.dll -r:$(EXE) -out:$(PRUEBAS) tests/*.cs
	unshare -n sh -ec '$(RED); LD_LIBRARY_PATH=stubs xvfb-run -a nunit-console -nologo -noresult $(PRUEBAS)'

run: all
	LD_LIBRARY_PATH=stubs mono $(EXE) $(CONFIG)
