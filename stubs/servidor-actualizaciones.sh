#!/usr/bin/env bash
# Sustituto (stand-in) del servidor de actualizaciones de datos: sirve el archivo estático
# stubs/actualizaciones/version (la versión vigente de los datos) con el servidor HTTP de Python,
# solo en 127.0.0.1. Uso: bash stubs/servidor-actualizaciones.sh [puerto]  (por omisión 8000, el de App.config)
cd "$(dirname "$0")/actualizaciones"
exec python3 -m http.server "${1:-8000}" --bind 127.0.0.1
