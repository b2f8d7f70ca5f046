# make        builds the program, the stand-ins of stubs/ and the tests into bin/
# make test   builds and runs the tests (under xvfb-run with openbox when no display is set)
# make run    starts the program under Mono with the stand-ins
BIN := $(CURDIR)/bin
XRUN := $(if $(DISPLAY),,xvfb-run -a -s "-screen 0 1280x1024x24")
WM := $(if $(DISPLAY),,openbox & until xprop -root _NET_SUPPORTING_WM_CHECK | grep -q "window id"; do sleep 0.2; done;)
MONO_ENV := MONO_IOMAP=all LD_LIBRARY_PATH=$(BIN) LD_PRELOAD=$(BIN)/libuser32.so PATH=$(CURDIR)/stubs:$$PATH

all: $(BIN)/libuser32.so $(BIN)/libkernel32.so
	dotnet build src/assistant.csproj
	dotnet build stubs/mmgenius/mmgenius.csproj

$(BIN)/libuser32.so: stubs/win32/user32.c
	mkdir -p $(BIN)
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lX11 -lpthread
	ln -sf libuser32.so $(BIN)/libUser32.so

$(BIN)/libkernel32.so: stubs/win32/kernel32.c
	mkdir -p $(BIN)
	gcc -shared -fPIC -O2 -Wall -o $@ $<

test: all
	$(XRUN) sh -c '$(WM) $(MONO_ENV) dotnet test tests/assistant.Tests.csproj'

run: all
	cd $(BIN) && $(MONO_ENV) mono assistant.exe

.PHONY: all test run
