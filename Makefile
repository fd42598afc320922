# make test: builds the PAC stand-in, builds everything, runs the tests under Xvfb.
# make run:  starts the device stand-in with one module of each kind, then the program.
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
