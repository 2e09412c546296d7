# Mono finds user32.dll and kernel32.dll as libuser32.so and libkernel32.so here: see stubs/user32.c.
export LD_LIBRARY_PATH := $(CURDIR)/stubs$(if $(LD_LIBRARY_PATH),:$(LD_LIBRARY_PATH))

STUBS = stubs/libuser32.so stubs/libkernel32.so

test: $(STUBS)
	xvfb-run -a dotnet test tests

example: $(STUBS)
	dotnet build example

stubs/libuser32.so: stubs/user32.c
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lX11 -lpthread

stubs/libkernel32.so: stubs/libuser32.so
	ln -sf libuser32.so $@

.PHONY: test example
