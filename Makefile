# make test: the tests over the stand-ins in stubs/.
# make example ARGS="name format [argument ...]": the console example.
BIN := $(CURDIR)/stubs/bin
export LD_LIBRARY_PATH := $(BIN)$(if $(LD_LIBRARY_PATH),:$(LD_LIBRARY_PATH))
export MONO_REGISTRY_PATH := $(BIN)/registry

stubs:
	$(MAKE) -C stubs

test: stubs
	dotnet test tests

example: stubs
	dotnet build example -nologo -v quiet -o example/bin
	mono example/bin/Example.exe $(ARGS)

.PHONY: stubs test example
