# make test: builds the PAC stand-in, builds everything, runs the tests under Xvfb.
# make run:  starts the device stand-in with one module of each kind on 127.0.0.1:9500, then the
#            program; lines typed into the terminal go to the stand-in (e.g. "03 di 5").
PAC_NAMES = pac_i9017_15 pac_i9014 pac_i9017 pac_i9028 pac_i9172 pac_i8012W
PAC_LIB = stubs/pac/lib
export LD_LIBRARY_PATH := $(CURDIR)/$(PAC_LIB):$(LD_LIBRARY_PATH)
export MONO_IOMAP := all

.PHONY: all pac build test run

all: build

pac: $(PAC_NAMES:%=$(PAC_LIB)/%.dll)

$(PAC_LIB)/%.dll: stubs/pac/pac.c
	mkdir -p $(PAC_LIB)
	gcc -shared -fPIC -O2 -o $@ $<

build: pac
	dotnet build tests/Tests.csproj
	dotnet build examples/PacIo/PacIo.csproj

test: build
	xvfb-run -a dotnet test tests/Tests.csproj --no-build

MODULES = 01=DL110 02=iSN301 03=TSL 04=TSLR6 05=8084W 06=CL201WF:2 07=DL120 08=CL212 09=DL10 0A=CL204 0B=DL302 0C=DL302BLE:2

run: build
	exec 3<&0; mono stubs/DconModule/bin/Debug/net48/DconModule.exe 9500 $(MODULES) <&3 & pid=$$!; \
	sleep 1; mono DCON_Utility/bin/Debug/net48/DCON_Utility.exe; kill $$pid
