STUBS = stubs/libdwmapi.so stubs/libuser32.so
export LD_LIBRARY_PATH := $(CURDIR)/stubs:$(LD_LIBRARY_PATH)

.PHONY: stubs test example

stubs: $(STUBS)

stubs/lib%.so: stubs/win32.c
	gcc -Wall -shared -fPIC -o $@ $< -lX11

test: stubs
	xvfb-run -a dotnet test tests/Cepheus.Tests.csproj

example: stubs
	dotnet build example/Cepheus.Example.csproj
	mono example/bin/Debug/net48/Cepheus.Example.exe $(WINDOW)
