test:
	xvfb-run -a dotnet test tests

example:
	dotnet build example

.PHONY: test example
